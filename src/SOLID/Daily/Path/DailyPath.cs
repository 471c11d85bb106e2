/*
 * Supplies the save location, a fixed subfolder under Application.persistentDataPath plus a fixed
 * file name, which Path joins. Daily and roulette data share this one file.
 */
using UnityEngine;

namespace SOLID.Daily.Path
{
    class DailyPath
    {
        string folder = "/Save/RouletteTimeAsset/";
        
        string fileName = "DailyAsset";

        internal string Folder()
        {
            return Application.persistentDataPath + folder;
        }

        internal string FileName()
        {
            return fileName;
        }

        internal string Path()
        {
            return Folder() + FileName();
        }
    }
}
