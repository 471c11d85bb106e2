/*
 * Tracks when the next daily gift may be opened and drives its countdown. The gift save is created
 * or loaded on Awake and saved on focus loss and on destroy. Each start reads the current time:
 * server time when CustomMenu is 5 or more and the device is online, otherwise the device UTC
 * clock. SetCurrentServerTime then either sets up the rewards when the gift is ready or starts a
 * RewardTimer counting from lastGiftTime. Click stamps a new lastGiftTime after a reward and
 * restarts the countdown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Server.Time;
using GiftsTransitions;

namespace DailyReward
{
    internal class TimeDailyManager : MonoBehaviour
    {
        /// <summary>
        /// Wait between gifts, limited to 0–24 in the inspector. It feeds the timer,
        /// GetSecondsLeft, and the notification delay in minutes.
        /// </summary>
        [Range(0, 24)]
        [SerializeField] internal float HoursToNextGift = 24f;
        internal DailyGiftSave data;
        [SerializeField] internal Text TextForTimer;
        [SerializeField] internal GiftsUITransitions transitions;
        [SerializeField] internal GameSettingsMenu gameSettingsMenu;
        Server.Time.TimeManager timeManager = new Server.Time.TimeManager();
        internal bool isStartProcessRunning = false;

        protected virtual void Awake()
        {
            CreateAsset();
        }
        //===============SAVE PATH JSON HERE=============
        private void CreateAsset()
        {
            data = ScriptableObject.CreateInstance<DailyGiftSave>();
            data.name = "LastDailyRewardGiftAsset";
            // hideFlags keep the asset created at runtime from being unloaded or saved with the
            // scene. A default save file is written first when none exists, so the load always has
            // a file to read.
            data.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;

            if (!System.IO.File.Exists(Paths.DailyGift() + data.name + ".json")) data = SaveAndLoad.SaveGiftScript(data);
            data = SaveAndLoad.LoadGiftScript(data);
        }
        //===============ON START=============
        private void Start()
        {
            StartWithDalay();
        }
        //===============ONAPLLICATION FOCUS=============
        protected virtual void OnApplicationFocus(bool focus)
        {
            // Only the server-time mode reacts to focus. Regaining focus restarts the time check;
            // losing it cancels running coroutines and saves.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (focus)
                {
                    StartWithDalay();
                }
                else
                {
                    StopAllCoroutines();
                    data = SaveAndLoad.SaveGiftScript(data);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            data = SaveAndLoad.SaveGiftScript(data);
        }

        internal void StartWithDalay(Action callback)
        {
            StopAllCoroutines();
            StartCoroutine(StartWithDelayRoutine(callback));
        }

        internal void StartWithDalay()
        {
            StopAllCoroutines();
            StartCoroutine(StartWithDelayRoutine());
        }

        IEnumerator StartWithDelayRoutine(Action _callback = null)
        {
            // The flag is cleared only when a routine reaches its end. A routine stopped early by
            // StopAllCoroutines leaves it set until a later routine finishes.
            isStartProcessRunning = true;
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Waits for the time service to report a login before asking for server time.
                    // If the device is offline in this mode, no time is read and the countdown is
                    // not restarted.
                    yield return new WaitWhile(() => timeManager.IsLoginIn() == false);
                    Action<DateTime> callback = (time) =>
                    {
                        SetCurrentServerTime(time);
                    };
                    timeManager.ServerTime(callback);
                }
            }
            else
            {
                if (PlayerGlobalSettings.Instance.CustomMenu < 1)
                {
                    // Mode 0 turns the custom menu on, and modes below 1 then use the device UTC
                    // clock. Modes 1–4 take the click-time path below only when the gift is ready
                    // and nextGiftID is above 0.
                    if(PlayerGlobalSettings.Instance.CustomMenu == 0) FindObjectOfType<CustomMenu.CustomMenuManager>().Turn(true);
                    yield return null;
                    SetCurrentServerTime(DateTime.UtcNow);
                }
                else
                {
                    yield return null;
                    if (transitions.isDailyReady(DateTime.UtcNow.Ticks) && transitions.rewardComponent.data.nextGiftID > 0)
                    {
                        // Traced through GetSecondsLeft, the added HoursToNextGift cancels the
                        // wait length. The seconds therefore equal lastGiftTime minus now, so the
                        // click time comes out at about lastGiftTime, and the gift index is not
                        // advanced.
                        SetClickTime(DateTime.UtcNow.AddSeconds(GetSecondsLeft(DateTime.UtcNow.AddHours(HoursToNextGift).Ticks, data.lastGiftTime)), false);
                    }
                    else SetCurrentServerTime(DateTime.UtcNow);
                }
            }

            isStartProcessRunning = false;
            _callback?.Invoke();
        }

        private void TimerCallback()
        {
            transitions.EndCheckingForRoulette();
            transitions.rewardComponent.ActivateButton(transitions.rewardComponent.data.nextGiftID);
        }

        RewardTimer rewardTimer = new RewardTimer();

        private void SetCurrentServerTime(DateTime timeToSet)
        {
            if (transitions.isDailyReady(timeToSet.Ticks, transitions.ResetTimerAsset))
            {
                transitions.rewardComponent.SetupRewards(timeToSet);
                return;
            }
            StopAllCoroutines();
            transitions.SetCurrentTime(timeToSet);
            rewardTimer.StartTimer(
                this
                , timeToSet.Ticks
                , data.lastGiftTime
                , HoursToNextGift
                , RewardTimer.TimeType.InHours
                , TextForTimer
                , TimerCallback);
        }

        private void SetClickTime(DateTime time, bool CountNextGiftID = true)
        {
            data.lastGiftTime = (ulong)time.Ticks;
            // The notification delay is HoursToNextGift in minutes, rounded up; 24 hours gives
            // 1440.
            GlobalController.instance.gameSettings.notifications.ChestNotification(Mathf.CeilToInt(HoursToNextGift * 60f));
            if(CountNextGiftID)
            {
                // The gift index wraps. With 7 gifts, index 5 becomes 6 and index 6 becomes 0; a
                // negative index also resets to 0.
                if (data.nextGiftID >= 0 && data.nextGiftID < transitions.rewardComponent.gifts.Count - 1) data.nextGiftID += 1;
                else data.nextGiftID = 0;
            }
            data = SaveAndLoad.SaveGiftScript(data);
            SetCurrentServerTime(time);
        }

        //Called after get reward
        internal void Click(bool CountNextGiftID = true)
        {
            // Server mode needs internet for the stamp and opens the no-internet menu otherwise.
            // Other modes stamp the device UTC time.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Action<DateTime> callback = (time) =>
                    {
                        SetClickTime(time);
                    };
                    timeManager.ServerTime(callback);
                }
                else gameSettingsMenu.OpenNoInternet();
            }
            else SetClickTime(DateTime.UtcNow);
        }

        float GetSecondsLeft(long _currentServerTime, ulong lastGiftTime)
        {
            // Ticks divided by TicksPerMillisecond give elapsed milliseconds, and the result is
            // the wait length minus elapsed, in seconds. Example: a 24-hour wait with 20 hours
            // elapsed gives (86,400,000 − 72,000,000)/1000 = 14,400 s.
            ulong elapsed = (ulong)(_currentServerTime - (long)lastGiftTime) / TimeSpan.TicksPerMillisecond;
            return ((HoursToNextGift * 60f * 60f * 1000f) - (float)elapsed) / 1000f;
        }
    }
}
