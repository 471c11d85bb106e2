/*
 * Pairs a notification's message text with its DateTime.
 */
using System;
[Serializable]
public struct NotificationSettings
{
    public DateTime time;
    public string message;
}
