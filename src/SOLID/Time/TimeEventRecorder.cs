/*
 * Records claims into the saved daily data. Each method loads the asset through the manager,
 * changes fields on it, and saves it. This works because Save writes the same object that Load
 * returned. Times are DateTime.Now ticks cast to ulong.
 */
using SOLID.Daily;

namespace SOLID.Time
{
    class TimeEventRecorder : TimeChecker
    {
        internal void RecordRouletteTime(DailyAssetManager manager)
        {
            long TicksNow = GetCurrentTime();

            ulong value = (ulong)TicksNow;

            DailyAsset data = manager.Load();

            data.rouletteLastGiftTime = value;

            manager.Save();
        }

        internal void RecordRouletteTimesIndex(DailyAssetManager manager, int length)
        {
            DailyAsset data = manager.Load();

            int currentRouletteIndex = data.rouletteCurrentTimeIndex;

            // The next roulette index stops at length - 1 instead of wrapping; with length 4 it
            // goes 0, 1, 2, 3 and then stays at 3.
            if(data.rouletteNextTimeIndex >= 0 && data.rouletteNextTimeIndex < length - 1)
            {
                data.rouletteNextTimeIndex++;
            }

            data.rouletteCurrentTimeIndex = currentRouletteIndex;

            manager.Save();
        }

        internal void RecordDailyTime(DailyAssetManager manager)
        {
            long TicksNow = GetCurrentTime();

            ulong value = (ulong)TicksNow;

            DailyAsset data = manager.Load();

            data.dailyLastGiftTime = value;

            manager.Save();
        }

        internal void RecordDailyNextGiftID(DailyAssetManager manager, int giftsLength)
        {
            DailyAsset data = manager.Load();

            // The daily index wraps around: with 7 gifts it goes 0 to 6 and then back to 0, and a
            // negative index also resets to 0.
            if (data.dailyNextGiftIndex >= 0 && data.dailyNextGiftIndex < giftsLength - 1)
            {
                data.dailyNextGiftIndex = data.dailyNextGiftIndex + 1;
            }
            else
            {
                data.dailyNextGiftIndex = 0;
            }

            manager.Save();
        }
    }
}
