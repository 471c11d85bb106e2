namespace Ragdoll.Boosts
{
    /// <summary>
    /// Keeps the one BoostData that every Boost works with: the first one given is held, and
    /// each Boost takes the held one when it wakes.
    /// </summary>
    internal static class BoostDataHolder
    {
        private static BoostData data;

        internal static BoostData InitializeData(BoostData boostData)
        {
            if (data == null)
            {
                data = boostData;
            }

            return data;
        }
    }
}
