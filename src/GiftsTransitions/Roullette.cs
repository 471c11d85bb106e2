/*
 * Holds the roulette timer's save folder and saves or loads a RoulletteTimeAsset there. Both
 * methods copy what they need off the given asset into a newly created instance of the same name
 * and pass it to LoadManager with the folder from RouletteTimeAssetPath. They return LoadManager's
 * result marked HideAndDontSave, so callers should keep the returned object rather than the one
 * they passed in.
 */
using UnityEngine;

namespace GiftsTransitions
{
    internal static class Paths
    {
        internal static string RouletteTimeAssetPath()
        {
            // The folder sits under Application.persistentDataPath, which Unity keeps per app
            // between sessions, and the returned string ends in a slash.
            return Application.persistentDataPath + "/Save/RouletteTimeAsset/";
        }
    }
    internal static class SaveAndLoad
    {
        internal static RoulletteTimeAsset SaveGiftScript(RoulletteTimeAsset data)
        {
            var path = GiftsTransitions.Paths.RouletteTimeAssetPath();
            var name = data.name;
            var id = data.nextID;
            var usedID = data.currentUsedTimeID;
            var time = data.lastGiftTime;
            // Only the name, nextID, currentUsedTimeID and lastGiftTime carry into the new
            // instance; any other field starts at its default.
            data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
            data.name = name;
            data.nextID = id;
            data.lastGiftTime = time;
            data.currentUsedTimeID = usedID;
            data = LoadManager.Save(data, name, path);
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }
        internal static RoulletteTimeAsset LoadGiftScript(RoulletteTimeAsset data)
        {
            var path = GiftsTransitions.Paths.RouletteTimeAssetPath();
            var name = data.name;
            // Only the name is copied before loading, so every other value comes from what
            // LoadManager.Load returns.
            data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
            data.name = name;
            data = LoadManager.Load(data, name, path);
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }
    }
}
