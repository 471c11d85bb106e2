/*
 * Kinds of daily reward: coins, souls, energy, a skin or a chest.
 */
namespace DailyReward
{
    internal enum DailyRewardType
    {
        Coins,
        Souls,
        Energy,
        Skin,
        Chest
    }
}
