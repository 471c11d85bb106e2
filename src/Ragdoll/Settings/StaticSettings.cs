namespace Ragdoll.Settings
{
    /// <summary>
    /// Настройки текущей игры, живущие между сценами.
    /// </summary>
    internal static class StaticSettings
    {
        /// <summary>
        /// Игра против ботов (а не против человека по сети).
        /// </summary>
        internal static bool IsThisGameThisBot;
        /// <summary>
        /// Сколько ботов ставит BotCustomizer (не больше трёх).
        /// </summary>
        internal static int botCount = 1;
        /// <summary>
        /// Отсчёт закончился, бой идёт.
        /// </summary>
        internal static bool IsGameStarted;
        /// <summary>
        /// Флаг из данных тайтла (ключ useCheatForTest); в коде его никто не читает.
        /// </summary>
        internal static bool UseCheatForTest;
    }
}
