/*
 * A serializable struct with no members, so every value of it is the same.
 */
namespace SOLID.Time
{
    [System.Serializable]
    struct DailyTime
    {
    }
}
