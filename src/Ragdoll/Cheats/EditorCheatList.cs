/*
 * Declares an empty internal class with no fields or methods.
 */
namespace Ragdoll.Cheats
{
    class EditorCheatList
    {
    }
}
