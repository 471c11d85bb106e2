/*
 * Counts down a pack offer's remaining time as HH:MM:SS in a UI text and calls back at the end.
 * OnPackShow stores now and the start as ticks and starts the Timer coroutine, which reads the
 * window in hours from PackTimeAsset.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PackTime : MonoBehaviour
{
    [SerializeField]
    private PackTimeAsset asset;
    [SerializeField]
    private Text timerText;
    
    private long currentTime;
    private long startTime;

    internal bool isWaiting;

    public PackTime()
    {
        AndroidModel.AdInjectLog("xxz   PackTime::.ctor");
    }
    
    internal void OnPackShow(DateTime startPackTime, Action timerEndCallback)
    {
        AndroidModel.AdInjectLog("xxz   PackTime::OnPackShow");
        isWaiting = true;
        currentTime = DateTime.UtcNow.Ticks;
        startTime = startPackTime.Ticks;

        StartCoroutine(Timer(timerEndCallback));
    }
    
    internal PackTimeAsset GetTimeAsset()
    {
        AndroidModel.AdInjectLog("xxz   PackTime::GetTimeAsset");
        return asset;
    }
    
    private IEnumerator Timer(Action timerEndCallback)
    {
        AndroidModel.AdInjectLog("xxz   PackTime::Timer");
        var timeReturn = (ulong)(currentTime - startTime) / (ulong)TimeSpan.TicksPerMillisecond;
        // Window hours become milliseconds, elapsed time is taken off and the result becomes
        // seconds left: 3 hours with 1.5 elapsed gives 5400.
        var menuTimer = (asset.GetLifeTime() * 60 * 60 * 1000 - timeReturn) / 1000;
        var timer = Mathf.RoundToInt(menuTimer);
        if (menuTimer <= 0)
        {
            timerEndCallback();
        }
        for (int i = 0; i < timer; i++)
        {
            // Decrementing before drawing makes 5400 seconds show first as 01:29:59; minutes and
            // seconds come from what remains after whole hours.
            menuTimer --;
            timerText.text = ((int)menuTimer / 3600).ToString("00") + ":";
            timerText.text += ((int)(menuTimer - (int)(menuTimer / 3600) * 3600) / 60).ToString("00") + ":" + ((int)(menuTimer - (int)(menuTimer / 3600) * 3600) % 60).ToString("00");

            yield return new WaitForSeconds(1); 
        }

        if (timer > 0)
        {
            isWaiting = false;

            timerEndCallback();
        }
    }
    
    internal virtual void Abort()
    {
        AndroidModel.AdInjectLog("xxz   PackTime::Abort");
        // Stopping the coroutine also drops the pending timerEndCallback.
        StopAllCoroutines();
    }
}
