/// <summary>
/// Уведомления без нативного плагина. Pack и Menu подключают его через using static, но ничего из него не берут.
/// </summary>
public static class NotificationManagerNonNative
{
}
