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

        internal void SetTimer(ulong lastGiftTime, float secondsForNext)
        {
            if(routine != null)
            {
                StopCoroutine(routine);
                routine = StartCoroutine(TimerRoutine(lastGiftTime, secondsForNext));
            }
            else
            {
                routine = StartCoroutine(TimerRoutine(lastGiftTime, secondsForNext));
            }
        }

        IEnumerator TimerRoutine(ulong lastGiftTime, float minutesToNext)
        {
            long currentTime = checker.GetCurrentTime();

            ulong delta = (ulong)(currentTime - (long)lastGiftTime) / 10000;

            float secondsToTarget = checker.converter.ConvertMinutesToMilliseconds(minutesToNext) - delta;

            float secondsLeft = secondsToTarget / 1000;

            int seconds = Mathf.RoundToInt(secondsLeft);

            for (int i = 0; i <= seconds; i++)
            {
                currentTime += 10000000L;
                
                timeVisualization.SetText(secondsLeft);
                
                secondsLeft--;
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
