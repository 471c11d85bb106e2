using System.IO;

namespace UnityEngine.UI.Extensions.Managers
{
    /// <summary>
    /// Пути сохранений.
    /// </summary>
    internal static class PathManager
    {
        /// <summary>
        /// Папка файлов героев (persistentDataPath/Save/Characters/); создаётся, если её нет.
        /// </summary>
        internal static string GetCharacterPath()
        {
            string path = Application.persistentDataPath + "/Save/Characters/";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return path;
        }
    }
}
