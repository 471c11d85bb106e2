namespace Ragdoll.Roulette
{
    /// <summary>
    /// What a roulette prize pays; with its count it names the prize's save file ("500 coins").
    /// </summary>
    internal enum RewardType
    {
        coins,
        souls,
        levelPacks
    }
}
