/*
 * Kinds of daily reward: coins, souls, energy, a skin or a chest.
 */
namespace DailyReward
{
    internal enum DailyRewardType
    {
        Coin,
        Souls,
        Energy,
        Skin,
        Chest
    }
}
