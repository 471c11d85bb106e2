namespace SOLID.Time
{
    class ReadinessChecker : TimeChecker
    {
        internal TimeConverter converter = new TimeConverter();

        internal bool IsReady(ulong lastGiftTime, float minutes)
        {
            long currentTime = GetCurrentTime();
            
            ulong delta = (ulong)(currentTime - (long)lastGiftTime) / 10000;
            
            float secondsToTarget = converter.ConvertMinutesToMilliseconds(minutes) - delta;

            if(secondsToTarget/1000 < 0)
            {
                return true;
            }
         
            return false;
        }
    }
}
