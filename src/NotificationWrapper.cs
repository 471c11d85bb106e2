/*
 * Schedules Android local notifications from the list kept in PlayerGlobalSettings.
 * AddNotification only records a message with its fire time and saves it; nothing reaches the
 * system until the app loses focus. Then ReEnableNotifications cancels everything, drops past
 * entries, schedules the rest and saves. Awake and regaining focus cancel all pending
 * notifications, so they fire only while the app is in the background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unity.Notifications.Android;

public class NotificationWrapper : MonoBehaviour {
    public NotificationWrapper() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::.ctor");
    }

    void Awake() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::Awake");
        CancelAllLocalNotifications();
    }

    internal void TestNotification() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::TestNotification");
        // This goes straight to the system and skips the stored list, so it survives only until
        // the next cancel.
        ScheduleNotification(DateTime.Now.AddSeconds(10), "test");
    }

    private void AndroidNotification(DateTime time, string message) {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::AndroidNotification");
        // The channel is registered before each send, because SendNotification names "channel_id"
        // and that channel must exist.
        RegisterChannel();
        AndroidNotification notification = new AndroidNotification();
        notification.Title = "RagDoll Rage";
        notification.Text = message;
        notification.FireTime = time;
        notification.SmallIcon = "small";
        notification.LargeIcon = "large";
        AndroidNotificationCenter.SendNotification(notification, "channel_id");
    }

    private void RegisterChannel() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::RegisterChannel");
        AndroidNotificationChannel channel = new AndroidNotificationChannel();
        channel.Id = "channel_id";
        channel.Name = "RagDoll Rage";
        channel.Importance = Unity.Notifications.Android.Importance.High;
        channel.Description = "Notifications";
        AndroidNotificationCenter.RegisterNotificationChannel(channel);
    }

    internal void AddNotification(int minutes, string message) {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::AddNotification");
        NotificationSettings noti = new NotificationSettings();
        noti.time = DateTime.Now.AddMinutes(minutes);
        noti.message = message;
        // Entries with the same message and a time no later than the new one are replaced, so a
        // message keeps its latest time. An existing "x" at +30 min stays beside a new "x" at +10
        // min.
        List<NotificationSettings> forRemove = new List<NotificationSettings>();
        for (int i = 0; i < PlayerGlobalSettings.Instance.notifications.Count; i++) {
            if (PlayerGlobalSettings.Instance.notifications[i].message.Equals(message) && PlayerGlobalSettings.Instance.notifications[i].time <= noti.time) {
                forRemove.Add(PlayerGlobalSettings.Instance.notifications[i]);
            }
        }
        // Removal happens after the scan so indices in the loop above are not shifted.
        for (int i = 0; i < forRemove.Count; i++) {
            PlayerGlobalSettings.Instance.notifications.Remove(forRemove[i]);
        }
        PlayerGlobalSettings.Instance.notifications.Add(noti);
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    private void CancelAllLocalNotifications() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::CancelAllLocalNotifications");
        AndroidNotificationCenter.CancelAllNotifications();
    }

    private void ScheduleNotification(DateTime time, string message) {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::ScheduleNotification");
        AndroidNotification(time, message);
    }

    private void ReEnableNotifications() {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::ReEnableNotifications");
        CancelAllLocalNotifications();
        List<NotificationSettings> forRemove = new List<NotificationSettings>();
        for (int i = 0; i < PlayerGlobalSettings.Instance.notifications.Count; i++) {
            // Entries due now or earlier are dropped, not rescheduled; the rest stay stored for
            // the next focus loss.
            if (PlayerGlobalSettings.Instance.notifications[i].time <= DateTime.Now) {
                forRemove.Add(PlayerGlobalSettings.Instance.notifications[i]);
            }
            else {
                ScheduleNotification(PlayerGlobalSettings.Instance.notifications[i].time, PlayerGlobalSettings.Instance.notifications[i].message);
            }
        }
        for (int i = 0; i < forRemove.Count; i++) {
            PlayerGlobalSettings.Instance.notifications.Remove(forRemove[i]);
        }
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    void OnApplicationFocus(bool hasFocus) {
        AndroidModel.AdInjectLog("xxz   NotificationWrapper::OnApplicationFocus");
        if (hasFocus) {
            CancelAllLocalNotifications();
        }
        else {
            ReEnableNotifications();
        }
    }
}
