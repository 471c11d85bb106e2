/*
 * Supplies the current local time as DateTime.Now ticks, the unit that the saved claim times use.
 */
using System;

namespace SOLID.Time
{
    class TimeChecker
    {
        internal long GetCurrentTime()
        {
            return DateTime.Now.Ticks;
        }
    }
}
