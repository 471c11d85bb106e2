/*
 * Saves or loads a DailyGiftSave by replacing the object each time. Each method reads what it
 * needs from the passed instance, destroys it and builds a fresh DailyGiftSave with the same name.
 * It then hands that object to LoadManager under the folder from Paths.DailyGift() and returns
 * LoadManager's result marked HideAndDontSave. Callers must keep the returned object, because the
 * one they passed in has been destroyed.
 */
using UnityEngine;
namespace DailyReward{
    internal static class SaveAndLoad
    {
        internal static DailyGiftSave SaveGiftScript(DailyGiftSave data)
        {
            var path = Paths.DailyGift();
            var name = data.name;
            var id = data.nextGiftID;
            var time = data.lastGiftTime;
            // The name, gift ID and last gift time are read before this call so the new instance
            // can carry them over.
            Object.Destroy(data);
            data = ScriptableObject.CreateInstance<DailyGiftSave>();
            data.name = name;
            data.nextGiftID = id;
            data.lastGiftTime = time;
            data = LoadManager.Save(data, name, path);
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }
        internal static DailyGiftSave LoadGiftScript(DailyGiftSave data)
        {
            var path = Paths.DailyGift();
            var name = data.name;
            // Only the name is kept here; every other field of the new instance starts at its
            // default until LoadManager.Load fills it.
            Object.Destroy(data);
            data = ScriptableObject.CreateInstance<DailyGiftSave>();
            data.name = name;
            data = LoadManager.Load(data, name, path);
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }
    }

}
