// Stand-in for Unity's asset loading (ScriptableObject assets, Resources, TextAsset): assets are JSON
// files under the build output's Assets/ folder (src/Assets/ in the sources), read with Newtonsoft.Json
// through the same field rules as Unity's serializer (UnitySerializationSettings, also used by JsonUtility).
//
// Asset of a ScriptableObject field of type T named f: Assets/<T>/<f>.json, else Assets/<T>.json, else a
// blank asset (no file) whose fields are filled the same way; one instance per file. In a file, a value for
// a field of a UnityEngine.Object type is a name: ScriptableObject → Assets/<FieldType>/<name>.json;
// GameObject/Component → the prefab registered under that name (Resources.Register); Sprite, AudioClip,
// Material, ... → a blank one of that name. After loading, the asset's still-empty fields are filled
// (Serialization), then Awake/OnEnable.
//
// Stand-in only: Resources.Register(string path, Object obj) — the game's start registers prefabs and
// objects that Resources.Load (and asset files) name; Resources.Load answers from: registered objects,
// ScriptableObject assets Assets/Resources/<path>.json, TextAssets Assets/Resources/<path>.*, and blank
// placeholders for other engine objects (Sprite, Texture, AudioClip, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text;
            m_Bytes = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
            m_Text = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text
        {
            get { return m_Text; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    internal static class Assets
    {
        private static readonly Dictionary<string, ScriptableObject> s_Loaded = new Dictionary<string, ScriptableObject>();
        private static readonly Dictionary<string, Object> s_Blanks = new Dictionary<string, Object>();

        internal static void ResetAll()
        {
            s_Loaded.Clear();
            s_Blanks.Clear();
        }

        internal static string Root
        {
            get { return Application.dataPath; }
        }

        // the asset for a ScriptableObject field of that type and name
        internal static ScriptableObject ForField(Type type, string fieldName)
        {
            string byField = Path.Combine(Root, type.Name, fieldName + ".json");
            if (File.Exists(byField)) return Load(type, byField);
            string byType = Path.Combine(Root, type.Name + ".json");
            if (File.Exists(byType)) return Load(type, byType);
            return Empty(type, fieldName);
        }

        // the asset named in a file for a field of that type
        internal static ScriptableObject Named(Type type, string name)
        {
            string path = Path.Combine(Root, type.Name, name + ".json");
            if (File.Exists(path)) return Load(type, path);
            Debug.LogWarning("No asset file " + path + "; a blank " + type.Name + " stands in.");
            return Empty(type, name);
        }

        // an asset without a file: its fields are filled as a loaded asset's (empty arrays and lists,
        // blank art), then Awake/OnEnable
        private static ScriptableObject Empty(Type type, string name)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            Serialization.FillAsset(so);
            EngineLoop.CallMessage(so, "Awake");
            EngineLoop.CallMessage(so, "OnEnable");
            return so;
        }

        // one instance per file
        internal static ScriptableObject Load(Type type, string path)
        {
            string full = Path.GetFullPath(path);
            ScriptableObject so;
            if (s_Loaded.TryGetValue(full, out so)) return so;
            so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = Path.GetFileNameWithoutExtension(full);
            so.m_IsAsset = true;
            s_Loaded[full] = so;
            try
            {
                JsonConvert.PopulateObject(File.ReadAllText(full), so, UnitySerializationSettings.Settings);
            }
            catch (Exception e)
            {
                Debug.LogError("Asset " + full + " couldn't be read: " + e.Message);
            }
            Serialization.FillAsset(so);
            EngineLoop.CallMessage(so, "Awake");
            EngineLoop.CallMessage(so, "OnEnable");
            return so;
        }

        // a blank engine object (Sprite, AudioClip, ...) of that name, one per type and name
        internal static Object Blank(Type type, string name)
        {
            string key = type.FullName + "|" + name;
            Object o;
            if (s_Blanks.TryGetValue(key, out o) && !o.m_Destroyed) return o;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            s_Blanks[key] = o;
            return o;
        }
    }

    // Newtonsoft settings that follow Unity's serializer: public fields and [SerializeField] private ones
    // (bases included), no properties; UnityEngine.Object references written as names (see Assets).
    internal static class UnitySerializationSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        internal static readonly JsonSerializerSettings Indented = new JsonSerializerSettings
        {
            ContractResolver = Settings.ContractResolver,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Formatting = Formatting.Indented
        };

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialization.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            // like Unity's serializer, a class with no public parameterless constructor is still made: by its
            // non-public one, else without running any
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    contract.DefaultCreator = ctor != null ? () => ctor.Invoke(null) : () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                // Unity's serializer knows nothing of Newtonsoft's attributes
                p.PropertyName = member.Name;
                p.Ignored = false;
                p.Readable = true;
                p.Writable = true;
                // references to engine objects are names (only for fields, never the object written itself)
                Type t = p.PropertyType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    p.Converter = Reference;
                }
                else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())
                    || t.IsGenericType && t.GetGenericArguments().Length == 1 && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
                {
                    p.ItemConverter = Reference;
                }
                return p;
            }
        }

        private static readonly ObjectReferenceConverter Reference = new ObjectReferenceConverter();

        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override bool CanWrite
            {
                get { return true; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object o = value as Object;
                if (Object.IsNull(o)) writer.WriteNull();
                else writer.WriteValue(o.name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType != JsonToken.String)
                {
                    serializer.Deserialize(reader); // skip what Unity would have written ({"instanceID":...})
                    return existingValue;
                }
                string name = (string)reader.Value;
                Object existing = existingValue as Object;
                if (!Object.IsNull(existing) && existing.name == name) return existing;
                return Resolve(objectType, name);
            }
        }

        // the object that a name in an asset file stands for
        internal static Object Resolve(Type type, string name)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Assets.Named(type, name);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Object prefab = Resources.Registered(name, type);
                if (prefab == null) Debug.LogWarning("No prefab registered as '" + name + "' for a " + type.Name + " field.");
                return prefab;
            }
            Type kind = type;
            if (kind.IsAbstract || kind == typeof(Object)) return null;
            return Assets.Blank(kind, name);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

        // Stand-in only: the game's start registers a prefab (or any object) under a Resources path.
        public static void Register(string path, Object obj)
        {
            s_Registered[path] = obj;
        }

        internal static void ResetAll()
        {
            s_Registered.Clear();
        }

        // a registered object by path (or by its last path part), as type (a component of a registered GameObject)
        internal static Object Registered(string path, Type type)
        {
            Object o;
            if (!s_Registered.TryGetValue(path, out o))
            {
                o = s_Registered.Where(p => p.Key.Split('/').Last() == path).Select(p => p.Value).FirstOrDefault();
            }
            if (Object.IsNull(o)) return null;
            if (type == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object o = Registered(path, type);
            if (o != null) return o;
            string dir = Path.Combine(Assets.Root, "Resources");
            string json = Path.Combine(dir, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && File.Exists(json))
            {
                return Assets.Load(type, json);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string folder = Path.GetDirectoryName(Path.Combine(dir, path));
                string file = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                    : null;
                if (file != null)
                {
                    TextAsset t = new TextAsset(File.ReadAllBytes(file));
                    t.name = Path.GetFileName(path);
                    return t;
                }
            }
            if (type != typeof(Object) && !type.IsAbstract && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)
                && !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset))
            {
                return Assets.Blank(type, Path.GetFileName(path));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string prefix = path.TrimEnd('/');
            foreach (KeyValuePair<string, Object> p in s_Registered)
            {
                if (prefix.Length > 0 && p.Key != prefix && !p.Key.StartsWith(prefix + "/")) continue;
                Object o = Registered(p.Key, typeof(T));
                if (o != null) list.Add((T)o);
            }
            string dir = Path.Combine(Assets.Root, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                {
                    list.Add((T)(Object)Assets.Load(typeof(T), file));
                }
            }
            return list.ToArray();
        }
    }
}
