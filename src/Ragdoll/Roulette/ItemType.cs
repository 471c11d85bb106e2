namespace Ragdoll.Roulette
{
    /// <summary>
    /// Rarity of a roulette prize.
    /// </summary>
    internal enum ItemType
    {
        common,
        rare,
        epic
    }
}
