namespace Ragdoll.Roulette
{
    /// <summary>
    /// Steps of the guided menu (PlayerGlobalSettings.CustomMenu) at which the roulette is spun:
    /// first for coins, later for energy (the gift).
    /// </summary>
    internal enum States
    {
        Roulette = 1,
        Gift = 3
    }
}
