// Stand-in for UnityEngine.Application, PlayerPrefs and JsonUtility: paths set by the host, reachability
// (reachable unless the host says otherwise), OpenURL prints the address, Quit asks the host to end;
// PlayerPrefs kept as a JSON file under persistentDataPath; JsonUtility handed on to Newtonsoft.Json with
// Unity's field rules (UnitySerializationSettings in Assets.cs).
//
// Stand-in only setters: Application.persistentDataPath, streamingAssetsPath, dataPath (the folder the
// asset files are read from; default: the build output's Assets), internetReachability, identifier.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Quality settings, as data.</summary>
    public static class QualitySettings
    {
        /// <summary>
        /// This plain field changes nothing here. In Unity, setting it switches vertical sync.
        /// </summary>
        public static int vSyncCount;
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        private static string s_DataPath;

        private static string s_PersistentDataPath = Path.GetFullPath("save");

        // As on a device, the folder is there whenever it is asked for (the game may delete it).
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }

        public static string dataPath
        {
            get { return s_DataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { s_DataPath = value; }
        }

        private static string s_StreamingAssetsPath;

        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// These values are fixed here. Unity reports the platform, editor and mobile status that
        /// the game really runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// This is always English here. Unity reads the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string identifier { get; set; } = "com.example.game";

        /// <summary>
        /// This value is only stored and nothing here caps the frame rate, unlike Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        internal static void ResetAll()
        {
            persistentDataPath = Path.GetFullPath("save");
            s_DataPath = null;
            s_StreamingAssetsPath = null;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            identifier = "com.example.game";
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.Normal;
        }
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        // read lazily from persistentDataPath (again if that path changed, e.g. after the folder was deleted)
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_Values = new Dictionary<string, object>();
                    s_LoadedFrom = path;
                    if (File.Exists(path))
                    {
                        try
                        {
                            Dictionary<string, object> read = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
                            if (read != null) s_Values = read;
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs file couldn't be read: " + e.Message);
                        }
                    }
                }
                return s_Values;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        internal static void ResetAll()
        {
            s_Values = null;
            s_LoadedFrom = null;
        }

        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs couldn't be saved: " + e.Message);
            }
        }

        /// <summary>
        /// Every set writes the file at once. Unity keeps changes in memory until Save or quit.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            if (!Values.TryGetValue(key, out v)) return defaultValue;
            // A float set in this session is still a boxed float here, so it gives the default.
            // After a reload from the file it comes back as a double and is rounded, so 2.5 gives
            // 2. Unity gives the default for a key set with another type in both cases.
            return v is long || v is int || v is double ? Convert.ToInt32(v) : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            if (!Values.TryGetValue(key, out v)) return defaultValue;
            // An int key is converted here. Unity returns the default for a key that was set with
            // another type.
            return v is long || v is int || v is double || v is float ? Convert.ToSingle(v) : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            if (!Values.TryGetValue(key, out v)) return defaultValue;
            return v as string ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        /// <summary>
        /// Top-level arrays and plain values are written out as JSON here. Unity's JsonUtility
        /// gives "{}" for them.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? UnitySerializationSettings.Indented : UnitySerializationSettings.Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            return JsonConvert.DeserializeObject(json, type, UnitySerializationSettings.Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, UnitySerializationSettings.Settings);
        }
    }
}
