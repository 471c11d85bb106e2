/// <summary>
/// Уведомления без нативного плагина; Pack и Menu подключают его через using static.
/// </summary>
public static class NotificationManagerNonNative
{
}
