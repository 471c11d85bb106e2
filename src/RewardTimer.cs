/*
 * Counts down to the next reward in a coroutine run on the caller's MonoBehaviour, writing the
 * remaining time as HH:MM:SS once per second and invoking OnEnd when it reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardTimer
{
    Coroutine timerRoutine;

    internal enum TimeType { InMinutes, InHours }

    internal void StartTimer(MonoBehaviour behaviour, long serverTime, ulong lastGiftTime, float timeToNext, TimeType timeType, Text TextForTimer, System.Action OnEnd)
    {
        behaviour.StartCoroutine(Timer(serverTime, lastGiftTime, timeToNext, timeType, TextForTimer, OnEnd));
    }

    IEnumerator Timer(long serverTime, ulong lastGiftTime, float timeToNext, TimeType timeType, Text TextForTimer, System.Action OnEnd)
    {
        // Both times are in ticks, and the difference is converted to elapsed milliseconds.
        ulong spended = (ulong)(serverTime - (long)lastGiftTime) / TimeSpan.TicksPerMillisecond;

        float timer = timeToNext;

        // timeToNext is converted to milliseconds, e.g. 1 hour becomes 3,600,000.
        if (timeType == TimeType.InHours)
            timer *= (1000 * 60 * 60); //ms in Hours
        else
            timer *= (1000 * 60); //ms in minutes

        // Seconds left: with 1 hour due and 3,000,000 ms spent, diff is 600 and the loop runs 600
        // times.
        float diff = (timer - spended) / 1000;
        int intDiff = Mathf.RoundToInt(diff);

        long nowTime = serverTime;

        // If the reward is already due, OnEnd fires at once and the loop does not run.
        if (intDiff <= 0)
            OnEnd?.Invoke();

        for (int i = 0; i <= intDiff - 1; i++)
        {
            nowTime += TimeSpan.TicksPerSecond;
            diff -= 1;

            // Drawn after the decrement, so 600 seconds first shows 00:09:59.
            if (TextForTimer != null)
                TextForTimer.text = ((int)diff / 3600).ToString("00") + ":" + ((int)(diff - ((int)diff / 3600) * 3600) / 60).ToString("00") + ":" + ((int)(diff - ((int)diff / 3600) * 3600) % 60).ToString("00");
            yield return new WaitForSeconds(1);
            // OnEnd fires after the last one-second wait.
            if (i >= intDiff - 1)
                OnEnd?.Invoke();

        }

        yield break;
    }
}
