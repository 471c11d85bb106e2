// Stand-in for UnityEngine.ScriptableObject: data objects made by CreateInstance (generic, by Type or by
// type name); Awake and OnEnable are called on creation, as in Unity. Assets of this kind load from JSON
// (see Assets.cs).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // loaded from an asset file (not found by FindObjectOfType, as Unity returns no assets)
        internal bool m_IsAsset;

        public ScriptableObject()
        {
            EngineLoop.RegisterScriptableObject(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.CallMessage(so, "Awake");
            EngineLoop.CallMessage(so, "OnEnable");
            return so;
        }

        // by simple or full type name, searched in the game's assembly
        public static ScriptableObject CreateInstance(string className)
        {
            Type type = EngineLoop.FindGameType(className);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(type);
        }
    }
}
