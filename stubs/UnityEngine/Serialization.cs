// Stand-in for Unity's serializer as it touches scripts (not a Unity type): which fields are serialized,
// Instantiate's copy of objects and hierarchies, and the filling of a script's empty serialized fields
// "the way loading a scene would have" when it is put in place.
//
// Which types are engine parts (stand-ins) and which are the game's own: everything is compiled into one
// assembly, so Serialization.IsStandIn(Type) decides, in this order:
//   1. a type carrying [EnginePart] (stand-in only attribute) is a stand-in;
//   2. a full name in GameTypeNames is the game's own (the game's files inside stand-in namespaces);
//   3. a namespace in GameNamespaces (or below it) is the game's own;
//   4. a namespace in StandInNamespaces (or below it) is a stand-in;
//   5. a global-namespace type whose name is in StandInGlobalNames is a stand-in;
//   6. anything else is the game's own.
// To add a stand-in in the global namespace, put [UnityEngine.EnginePart] on it (or add its name below).
//
// Filling (Fill): for each serialized field of a game script that is still null:
//   string → ""; [Serializable] class/struct → an instance, filled in turn (an engine one, e.g. UnityEvent,
//   only made); list/array → empty (their game data elements filled);
//   a game component type → the scene's object of that type, if any (an active one first);
//   a stand-in component → a child GameObject named after the field carrying that component
//     (Transform/RectTransform: the child's own); GameObject → the child;
//   a ScriptableObject → its asset (Assets.ForField); another engine object (Sprite, AudioClip,
//     Material, ...) → a blank one named after the field.
// Stand-in components are not filled (they set up their own fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Stand-in only: marks a stand-in (engine part) type whose namespace doesn't tell.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class EnginePartAttribute : Attribute
    {
    }

    internal static class Serialization
    {
        public static readonly string[] StandInNamespaces =
        {
            "UnityEngine", "Unity", "Photon", "ExitGames", "Cinemachine", "GoogleMobileAds", "Facebook", "DevToDev",
            "VoxelBusters", "PlayFab", "ChartboostSDK", "Anima2D", "LootLocker", "Coffee", "DarkTonic", "EZCameraShake", "Hovl"
        };

        public static readonly string[] GameNamespaces =
        {
            "UnityEngine.UI.Extensions.CharacterStore", "UnityEngine.UI.Extensions.Managers"
        };

        public static readonly HashSet<string> GameTypeNames = new HashSet<string>
        {
            "UnityEngine.UI.Extensions.FancyScrollView`1", "Anima2D.PoseManager", "Anima2D.Pose", "Anima2D.IkSolver2DLimb"
        };

        public static readonly HashSet<string> StandInGlobalNames = new HashSet<string>
        {
            "SLayout", "SLayoutAnimation", "SLayoutAnimator", "SAnimatedProperty", "SAnimatedProperty`1", "IAPButton",
            "AndroidVibration", "TapticEngine", "BetterStreamingAssets", "AppsFlyer"
        };

        private static readonly Dictionary<Type, bool> s_StandIn = new Dictionary<Type, bool>();

        public static bool IsStandIn(Type t)
        {
            bool result;
            if (s_StandIn.TryGetValue(t, out result)) return result;
            result = ComputeStandIn(t);
            s_StandIn[t] = result;
            return result;
        }

        private static bool ComputeStandIn(Type t)
        {
            if (t.IsDefined(typeof(EnginePartAttribute), false)) return true;
            Type def = t.IsGenericType ? t.GetGenericTypeDefinition() : t;
            if (def.DeclaringType != null) return IsStandIn(def.DeclaringType);
            if (def.FullName != null && GameTypeNames.Contains(def.FullName)) return false;
            string ns = def.Namespace;
            if (string.IsNullOrEmpty(ns)) return StandInGlobalNames.Contains(def.Name);
            foreach (string g in GameNamespaces)
            {
                if (ns == g || ns.StartsWith(g + ".")) return false;
            }
            foreach (string s in StandInNamespaces)
            {
                if (ns == s || ns.StartsWith(s + ".")) return true;
            }
            return false;
        }

        #region Serialized fields

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // the fields Unity would serialize: instance fields that are public (not [NonSerialized]) or carry
        // [SerializeField], not readonly, of a serializable type; the bases' fields first
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<Type> chain = new List<Type>();
            for (Type k = type; k != null && k != typeof(object) && k != typeof(Object); k = k.BaseType)
            {
                chain.Insert(0, k);
            }
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type k in chain)
            {
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType, true)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static readonly Assembly GameAssembly = typeof(Serialization).Assembly;

        public static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            }
            return IsSerializableData(t);
        }

        // a [Serializable] class or struct of the Game assembly (all its structs count: Vector3, LayerMask, ...)
        public static bool IsSerializableData(Type t)
        {
            if (t.Assembly != GameAssembly || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewData(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        #endregion

        #region Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
            {
                return CloneHierarchy(go, parent, worldSpace, position, rotation, null);
            }
            if (original is Component c)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CloneHierarchy(c.gameObject, parent, worldSpace, position, rotation, map);
                return map[c];
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<Object, Object> self = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            self[original] = copy;
            CopyFields(original, copy, self);
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            if (copy is ScriptableObject)
            {
                EngineLoop.CallMessage(copy, "Awake");
                EngineLoop.CallMessage(copy, "OnEnable");
            }
            return copy;
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, Dictionary<Object, Object> map)
        {
            if (map == null) map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            EngineLoop.BeginPlacement();
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                GameObject root = CloneObject(source, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    CopyFields(p.Key, p.Value, map);
                }
                root.name = source.name + "(Clone)";
                Transform rt = root.transform;
                if (parent != null)
                {
                    rt.m_Parent = parent;
                    parent.m_Children.Add(rt);
                }
                if (position.HasValue)
                {
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    rt.position = source.transform.position;
                    rt.rotation = source.transform.rotation;
                }
                return root;
            }
            finally
            {
                EngineLoop.EndPlacement();
            }
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.m_IsActive = source.m_IsActive;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            foreach (Component c in source.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                Component cc;
                if (c is Transform)
                {
                    cc = c is RectTransform ? EngineLoop.MakeRectTransform(copy) : copy.transform;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    EngineLoop.AttachNew(copy, cc);
                }
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_Destroyed) continue;
                GameObject cc = CloneObject(child.gameObject, map, pairs);
                cc.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(cc.transform);
            }
            return copy;
        }

        // copies the serialized fields; references into the copied set are re-pointed by map
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (depth > 10) return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (IsSerializableData(t))
            {
                object copy = NewData(t);
                foreach (FieldInfo f in SerializedFields(t))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }

        #endregion

        #region Filling

        // fills the empty serialized fields of a game script once (called at placement)
        internal static void Fill(MonoBehaviour mb)
        {
            if (mb.m_Filled) return;
            mb.m_Filled = true;
            if (IsStandIn(mb.GetType())) return;
            FillFields(mb, mb.gameObject, 0);
        }

        // fills an asset's empty fields: engine parts become prefab placeholders, game scripts stay null
        internal static void FillAsset(ScriptableObject so)
        {
            FillFields(so, null, 0);
        }

        private static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                object filled = FillValue(value, f.FieldType, f.Name, owner, depth);
                if (!ReferenceEquals(filled, value) || f.FieldType.IsValueType) f.SetValue(target, filled);
            }
        }

        private static object FillValue(object value, Type type, string fieldName, GameObject owner, int depth)
        {
            if (depth > 7) return value;
            if (type == typeof(string)) return value ?? "";
            if (type.IsPrimitive || type.IsEnum) return value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!ReferenceEquals(value, null)) return value;
                return Reference(type, fieldName, owner);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = (Array)value ?? Array.CreateInstance(element, 0);
                if (IsSerializableData(element))
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(FillValue(array.GetValue(i), element, fieldName, owner, depth + 1), i);
                    }
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)value ?? (IList)Activator.CreateInstance(type);
                if (IsSerializableData(element))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = FillValue(list[i], element, fieldName, owner, depth + 1);
                    }
                }
                return list;
            }
            if (IsSerializableData(type))
            {
                // an engine data type (Vector3, UnityEvent, AnimationCurve, ...) sets up its own fields
                if (IsStandIn(type)) return value ?? NewData(type);
                object data = value ?? NewData(type);
                FillFields(data, owner, depth + 1);
                return data;
            }
            return value;
        }

        // the value a scene would have given an empty reference field of that type
        private static Object Reference(Type type, string fieldName, GameObject owner)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Assets.ForField(type, fieldName);
            }
            if (type == typeof(GameObject))
            {
                return Placeholder(fieldName, owner);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!IsStandIn(type))
                {
                    // the scene's object of that type: an active one first, else one on an inactive object
                    return owner != null ? Object.FindObjectOfType(type) ?? Object.FindObjectOfType(type, true) : null;
                }
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                Type concrete = Concrete(type);
                if (concrete == null) return null;
                GameObject child = Placeholder(fieldName, owner);
                if (concrete == typeof(Transform)) return child.transform;
                return child.GetComponent(concrete) ?? child.AddComponent(concrete);
            }
            if (type == typeof(Object)) return null;
            Type kind = Concrete(type);
            if (kind == null) return null;
            Object blank = (Object)Activator.CreateInstance(kind, true);
            blank.name = fieldName;
            return blank;
        }

        // a child of owner named after the field; without owner (an asset's field) a prefab
        private static GameObject Placeholder(string fieldName, GameObject owner)
        {
            if (owner == null) return GameObject.CreatePrefab(fieldName);
            GameObject child = new GameObject(fieldName);
            child.layer = owner.layer;
            child.m_SceneHandle = owner.m_SceneHandle;
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        // a type that can be made for a field of type t: t itself, or for an abstract one a preferred
        // or the first (by name) concrete stand-in deriving from it
        private static readonly Dictionary<string, string> PreferredConcrete = new Dictionary<string, string>
        {
            { "Collider2D", "BoxCollider2D" },
            { "Renderer", "SpriteRenderer" },
            { "Graphic", "Image" },
            { "MaskableGraphic", "Image" },
            { "Selectable", "Button" },
            { "Texture", "Texture2D" },
            { "Joint2D", "HingeJoint2D" },
            { "AnchoredJoint2D", "HingeJoint2D" }
        };

        private static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        private static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters) return t;
            Type result;
            if (s_Concrete.TryGetValue(t, out result)) return result;
            List<Type> candidates = EngineLoop.GameTypes()
                .Where(k => t.IsAssignableFrom(k) && !k.IsAbstract && !k.ContainsGenericParameters && IsStandIn(k) && k.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(k => k.Name, StringComparer.Ordinal)
                .ToList();
            string preferred;
            if (PreferredConcrete.TryGetValue(t.Name, out preferred)) result = candidates.FirstOrDefault(k => k.Name == preferred);
            if (result == null) result = candidates.FirstOrDefault();
            s_Concrete[t] = result;
            return result;
        }

        #endregion
    }
}
