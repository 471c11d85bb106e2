namespace Ragdoll.Roulette
{
    /// <summary>
    /// Tutorial steps the roulette logs to analytics, numbered among the other steps: the first spin
    /// comes after the daily reward and before the first hero is bought (14), the energy gift after
    /// the last tutorial level (25).
    /// </summary>
    internal enum TutorialSteps
    {
        SeventyLevelOpenRoulette = 13,
        SeventyLevelOpenGift = 26
    }
}
