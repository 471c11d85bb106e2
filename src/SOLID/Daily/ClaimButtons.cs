/*
 * A serializable class with no members, so an instance carries no data.
 */
namespace SOLID.Daily
{
    [System.Serializable]
    class ClaimButtons
    {
    }
}
