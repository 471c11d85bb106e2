/*
 * Tells whether the given minutes have passed since lastGiftTime, using the current tick count and
 * RewardReadiness. It also exposes a TimeConverter for callers.
 */
namespace SOLID.Time
{
    class ReadinessChecker : TimeChecker
    {
        internal TimeConverter converter = new TimeConverter();

        internal bool IsReady(ulong lastGiftTime, float minutes)
        {
            return new RewardReadiness().isReady(GetCurrentTime(), lastGiftTime, minutes, RewardReadiness.TimeType.InMinutes);
        }
    }
}
