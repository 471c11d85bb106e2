// Stand-in for Unity's Android mobile notifications (Unity.Notifications.Android): scheduled
// notifications are kept in a list and printed; cancelling removes them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        High
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public DateTime FireTime { get; set; }

        public string SmallIcon { get; set; }

        public string LargeIcon { get; set; }
    }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public Importance Importance { get; set; }

        public string Description { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        static readonly Dictionary<int, AndroidNotification> scheduled = new Dictionary<int, AndroidNotification>();
        static int lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels[channel.Id] = channel;
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            if (!channels.ContainsKey(channelId))
            {
                Debug.LogError("Notifications: no channel " + channelId + " registered");
                return -1;
            }
            int id = ++lastId;
            // The notification is only recorded here and never shown at FireTime, unlike Android's
            // notification center, which posts it at that time.
            scheduled[id] = notification;
            Debug.Log("Notifications: #" + id + " scheduled on " + channelId + " for " + notification.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.Title + ": " + notification.Text);
            return id;
        }

        public static void CancelAllNotifications()
        {
            if (scheduled.Count > 0)
                Debug.Log("Notifications: " + scheduled.Count + " scheduled cancelled");
            scheduled.Clear();
        }
    }
}
