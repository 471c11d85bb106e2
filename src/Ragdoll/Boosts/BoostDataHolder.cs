using UnityEngine;

namespace Ragdoll.Boosts
{
    /// <summary>
    /// Gives a Boost the data it works with: its own, or BoostData's default values when it was
    /// given none.
    /// </summary>
    internal static class BoostDataHolder
    {
        internal static BoostData InitializeData(BoostData data)
        {
            return data != null ? data : ScriptableObject.CreateInstance<BoostData>();
        }
    }
}
