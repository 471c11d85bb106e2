/*
 * Base for the reward checkers. It holds a ReadinessChecker and runs a countdown coroutine that
 * writes the remaining time to a TimeVisualization once per second. SetTimer stops any countdown
 * already running before it starts a new one, so each component runs at most one at a time.
 */
using SOLID.Time;
using System.Collections;
using UnityEngine;

namespace SOLID.Managers
{
    class TimeManager : MonoBehaviour
    {
        [SerializeField]
        internal TimeVisualization timeVisualization;

        protected ReadinessChecker checker = new ReadinessChecker();

        Coroutine routine;

        internal void SetTimer(ulong lastGiftTime, float minutesToNext)
        {
            if(routine != null)
            {
                StopCoroutine(routine);
                routine = StartCoroutine(TimerRoutine(lastGiftTime, minutesToNext));
            }
            else
            {
                routine = StartCoroutine(TimerRoutine(lastGiftTime, minutesToNext));
            }
        }

        IEnumerator TimerRoutine(ulong lastGiftTime, float minutesToNext)
        {
            long currentTime = checker.GetCurrentTime();

            // Time elapsed since lastGiftTime in milliseconds: the tick difference divided by
            // 10,000 ticks per millisecond.
            ulong delta = (ulong)(currentTime - (long)lastGiftTime) / System.TimeSpan.TicksPerMillisecond;

            // For example, 15 minutes is 900000 ms. If 600000 ms have passed, 300000 ms remain, so
            // secondsLeft starts at 300.
            float millisecondsToTarget = checker.converter.ConvertMinutesToMilliseconds(minutesToNext) - delta;

            float secondsLeft = millisecondsToTarget / 1000;

            int seconds = Mathf.RoundToInt(secondsLeft);

            // Runs seconds + 1 times, showing secondsLeft and then lowering it by one each real
            // second, down to about zero.
            for (int i = 0; i <= seconds; i++)
            {
                currentTime += System.TimeSpan.TicksPerSecond;
                
                timeVisualization.SetText(secondsLeft);
                
                secondsLeft--;
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
