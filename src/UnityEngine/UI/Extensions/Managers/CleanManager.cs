/*
 * Declares an empty internal class with no fields or methods.
 */
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Managers
{
    internal class CleanManager
    {
    }
}
