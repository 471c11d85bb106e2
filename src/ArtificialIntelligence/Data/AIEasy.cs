using UnityEngine;

namespace ArtificialIntelligence.Data
{
    /// <summary>
    /// Сохраняемые настройки лёгкого бота (файл "AIEasy" в persistentDataPath, LoadManager.SaveBinary).
    /// </summary>
    internal class AIEasy : ScriptableObject
    {
        /// <summary>
        /// Сколько игр с ботами сыграно.
        /// </summary>
        [SerializeField] internal int gameWithBotPlayed;
        /// <summary>
        /// Ищет ли бот бусты, щиты и аптечки.
        /// </summary>
        [SerializeField] internal bool checkForBoost;
        [SerializeField] internal bool checkForShields;
        [SerializeField] internal bool checkForFirstAidKit;
    }
}
