using System;
using SOLID.Time;

// Whether a timed reward is ready: more than its interval has passed from the last gift's time to now
// (both in ticks). The callback, if any, is called when it is.
public class RewardReadiness
{
    TimeConverter converter = new TimeConverter();

    internal enum TimeType { InMinutes, InHours }

    internal bool isReady(long currentTime, ulong lastGiftTime, float timeToNext, TimeType timeType, Action onReady = null)
    {
        ulong delta = (ulong)(currentTime - (long)lastGiftTime) / TimeSpan.TicksPerMillisecond;

        float timer = timeType == TimeType.InHours
            ? converter.ConvertHoursToMilliseconds(timeToNext)
            : converter.ConvertMinutesToMilliseconds(timeToNext);

        if ((timer - delta) / 1000 < 0)
        {
            onReady?.Invoke();
            return true;
        }

        return false;
    }
}
