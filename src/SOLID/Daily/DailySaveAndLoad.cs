/*
 * Writes and reads DailyAsset with LoadManager's binary save, using the folder and file name from
 * DailyPath. Save copies the five fields onto a fresh instance named after the file, writes it,
 * and returns that instance. Load creates a named blank instance and returns what LoadBinary gives
 * back. Both mark the returned asset HideAndDontSave.
 */
using SOLID.Daily.Path;
using UnityEngine;

namespace SOLID.Daily
{
    class DailySaveAndLoad : DailyPath
    {
        internal DailyAsset Save(DailyAsset data)
        {
            // The values are copied out first because data is then reassigned to a new instance.
            int _dailyNextGiftIndex = data.dailyNextGiftIndex;

            ulong _dailyLastGiftTime = data.dailyLastGiftTime;

            int _rouletteNextTimeIndex = data.rouletteNextTimeIndex;

            int _rouletteCurrentTimetIndex = data.rouletteCurrentTimeIndex;

            ulong _rouletteLastGiftTime = data.rouletteLastGiftTime;

            data = ScriptableObject.CreateInstance<DailyAsset>();
            data.name = FileName();

            data.dailyNextGiftIndex = _dailyNextGiftIndex;

            data.dailyLastGiftTime = _dailyLastGiftTime;

            data.rouletteNextTimeIndex = _rouletteNextTimeIndex;

            data.rouletteCurrentTimeIndex = _rouletteCurrentTimetIndex;

            data.rouletteLastGiftTime = _rouletteLastGiftTime;

            LoadManager.SaveBinary(data, FileName(), Folder());

            data.hideFlags = HideFlags.HideAndDontSave;

            return data;
        }

        internal DailyAsset Load()
        {
            DailyAsset newAsset = ScriptableObject.CreateInstance<DailyAsset>();
            newAsset.name = FileName();

            DailyAsset loadedAsset = LoadManager.LoadBinary(newAsset, FileName(), Folder());
            loadedAsset.hideFlags = HideFlags.HideAndDontSave;

            return loadedAsset;
        }
    }
}
