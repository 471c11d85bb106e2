namespace Ragdoll.Boosts
{
    /// <summary>
    /// What a Boost pickup gives: a jetpack, or an amoeba that hunts the other fighters.
    /// </summary>
    internal enum BoostType
    {
        JetPack,
        Ameba
    }
}
