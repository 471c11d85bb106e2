/// <summary>
/// Имена событий шины Messenger.
/// </summary>
public static class GameEvent
{
    /// <summary>
    /// Все цели на месте (рассылает HealthDamageManager).
    /// </summary>
    public const string allTargets = "allTargets";
}
