/*
 * Converts minutes or hours to seconds or milliseconds by plain float multiplication. For example,
 * 1.5 hours gives 5400 seconds or 5400000 milliseconds.
 */
namespace SOLID.Time
{
    class TimeConverter
    {
        internal float ConvertMinutesToSeconds(float minutes)
        {
            return minutes * 60;
        }

        internal float ConvertMinutesToMilliseconds(float minutes)
        {
            return minutes * 60 * 1000;
        }

        internal float ConvertHoursToSeconds(float hours)
        {
            return hours * 60 * 60;
        }

        internal float ConvertHoursToMilliseconds(float hours)
        {
            return hours * 60 * 60 * 1000;
        }
    }
}
