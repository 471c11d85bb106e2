// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaException,
// UnityEngine.Android.Permission) and, in JavaStandIns, small C# stand-ins for the Java classes the game
// names: UnityPlayer's activity and context, android.widget.Toast and android.util.Log (print), the
// shell's SDKAssist and the AdsManager (no ad is shown), AssetsLoadUtils (reads a JSON file from
// StreamingAssets into a map) and the hms APIApp pay calls (no purchase completes: unpaid, never granted).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Android
{
    /// <summary>Permissions as the host's player answers them: a requested one is granted.</summary>
    public struct Permission
    {
        private static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>
        /// On Android the answer comes from the permissions the user has granted the app, and these
        /// last across runs. Here only permissions requested during this run count, so every check
        /// starts out false.
        /// </summary>
        public static bool HasUserAuthorizedPermission(string permission)
        {
            return granted.Contains(permission);
        }

        /// <summary>
        /// Unity's call shows the system dialog and returns before the user answers, so the grant
        /// comes later or never. This stub grants the permission at once, with no dialog.
        /// </summary>
        public static void RequestUserPermission(string permission)
        {
            Debug.Log("Android: permission " + permission + " requested and granted");
            granted.Add(permission);
        }
    }
}

namespace UnityEngine
{
    /// <summary>A Java exception (here: no stand-in for the class, method or field asked for).</summary>
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        internal readonly JavaStandIns.JavaObject instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            instance = JavaStandIns.ClassFor(className).New(className, args);
        }

        internal AndroidJavaObject(string className, JavaStandIns.JavaObject instance)
        {
            this.className = className;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            instance.Call(methodName, Unwrap(args));
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Wrap<ReturnType>(instance.Call(methodName, Unwrap(args)));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            JavaStandIns.ClassFor(className).CallStatic(methodName, Unwrap(args));
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Wrap<ReturnType>(JavaStandIns.ClassFor(className).CallStatic(methodName, Unwrap(args)));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Wrap<FieldType>(JavaStandIns.ClassFor(className).GetStatic(fieldName));
        }

        /// <summary>
        /// Unity's Dispose frees the Java reference the object holds; this stub has no Java side,
        /// so there is nothing to free.
        /// </summary>
        public void Dispose()
        {
        }

        private static object[] Unwrap(object[] args)
        {
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject o = args[i] as AndroidJavaObject;
                plain[i] = o != null ? o.instance : args[i];
            }
            return plain;
        }

        private static T Wrap<T>(object value)
        {
            JavaStandIns.JavaObject o = value as JavaStandIns.JavaObject;
            if (o != null && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(o.ClassName, o);
            }
            return value == null ? default(T) : (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, JavaStandIns.ClassFor(className).New(className, new object[0]))
        {
        }
    }

    /// <summary>The Java classes the game names, each a small C# stand-in.</summary>
    internal static class JavaStandIns
    {
        /// <summary>A Java class: its constructor, static methods and static fields.</summary>
        internal class JavaClass
        {
            public virtual JavaObject New(string className, object[] args)
            {
                return new JavaObject(className);
            }

            public virtual object CallStatic(string method, object[] args)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + GetType().Name + "." + method);
            }

            public virtual object GetStatic(string field)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + GetType().Name + "." + field);
            }
        }

        /// <summary>A Java object: its instance methods.</summary>
        internal class JavaObject
        {
            public JavaObject(string className)
            {
                ClassName = className;
            }

            public string ClassName { get; }

            public virtual object Call(string method, object[] args)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + ClassName + "." + method);
            }
        }

        private static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>
        {
            { "com.unity3d.player.UnityPlayer", new UnityPlayer() },
            { "android.widget.Toast", new Toast() },
            { "android.util.Log", new Log() },
            { "com.kuaiyouxi.gamepad.sdk.shell.assist.SDKAssist", new SDKAssist() },
            { "com.mobbanana.asdk.admod.controller.AdsManager", new AdsManager() },
            { "com.mobbanana.AssetsLoadUtils", new AssetsLoadUtils() },
            { "com.mobbanana.hms.APIApp", new APIApp() }
        };

        public static JavaClass ClassFor(string name)
        {
            JavaClass c;
            if (!classes.TryGetValue(name, out c))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
            }
            return c;
        }

        private sealed class UnityPlayer : JavaClass
        {
            private readonly Activity activity = new Activity();

            public override object GetStatic(string field)
            {
                return field == "currentActivity" ? activity : base.GetStatic(field);
            }
        }

        private sealed class Activity : JavaObject
        {
            public Activity() : base("android.app.Activity")
            {
            }

            public override object Call(string method, object[] args)
            {
                return method == "getApplicationContext" ? new JavaObject("android.content.Context") : base.Call(method, args);
            }
        }

        /// <summary>makeText(context, text, duration) gives a toast; its show() prints the text.</summary>
        private sealed class Toast : JavaClass
        {
            /// <summary>
            /// Android's makeText also has a form that takes a string resource id. This stub prints
            /// such an id as a number and ignores the context and duration.
            /// </summary>
            public override object CallStatic(string method, object[] args)
            {
                return method == "makeText" ? new ToastObject(Convert.ToString(args[1])) : base.CallStatic(method, args);
            }
        }

        private sealed class ToastObject : JavaObject
        {
            private readonly string text;

            public ToastObject(string text) : base("android.widget.Toast")
            {
                this.text = text;
            }

            public override object Call(string method, object[] args)
            {
                if (method != "show")
                {
                    return base.Call(method, args);
                }
                // Android shows the toast on screen; here show only writes its text to the Unity
                // log.
                Debug.Log("Toast: " + text);
                return null;
            }
        }

        /// <summary>v/d/i/w/e(tag, message) print the line; they answer the number of bytes written.</summary>
        private sealed class Log : JavaClass
        {
            public override object CallStatic(string method, object[] args)
            {
                if (method != "v" && method != "d" && method != "i" && method != "w" && method != "e")
                {
                    return base.CallStatic(method, args);
                }
                string line = method.ToUpperInvariant() + "/" + args[0] + ": " + args[1];
                // android.util.Log writes to logcat at the priority the method names. Here every
                // level goes to Debug.Log as an ordinary message, so errors and warnings are not
                // marked as such.
                Debug.Log(line);
                return System.Text.Encoding.UTF8.GetByteCount(Convert.ToString(args[1]));
            }
        }

        /// <summary>The shell's ad calls: no ad is shown.</summary>
        private sealed class SDKAssist : JavaClass
        {
            public override object CallStatic(string method, object[] args)
            {
                if (method != "showLog" && method != "showVideoAd")
                {
                    return base.CallStatic(method, args);
                }
                Debug.Log("SDKAssist." + method + "(" + string.Join(", ", args) + "): no ad is shown");
                return null;
            }
        }

        /// <summary>Banner calls: no ad is shown.</summary>
        private sealed class AdsManager : JavaClass
        {
            public override object CallStatic(string method, object[] args)
            {
                if (method != "show" && method != "destroy")
                {
                    return base.CallStatic(method, args);
                }
                Debug.Log("AdsManager." + method + "(" + string.Join(", ", args) + "): no ad is shown");
                return null;
            }
        }

        /// <summary>loadAssetsJsonFile(activity, filename): the JSON object in that StreamingAssets file as
        /// a map of string keys to string values (a nested value as its JSON text).</summary>
        private sealed class AssetsLoadUtils : JavaClass
        {
            public override object CallStatic(string method, object[] args)
            {
                if (method != "loadAssetsJsonFile")
                {
                    return base.CallStatic(method, args);
                }
                string path = Path.Combine(Application.streamingAssetsPath, Convert.ToString(args[1]));
                JObject json;
                using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(path))))
                {
                    // values stay as written (no dates or floats re-formatted)
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Decimal;
                    json = JObject.Load(reader);
                }
                JavaMap map = new JavaMap();
                foreach (JProperty p in json.Properties())
                {
                    map.entries[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
                }
                return map;
            }
        }

        private sealed class JavaMap : JavaObject
        {
            public readonly Dictionary<string, string> entries = new Dictionary<string, string>();

            public JavaMap() : base("java.util.HashMap")
            {
            }

            public override object Call(string method, object[] args)
            {
                switch (method)
                {
                    case "keySet":
                        // java.util.HashMap.keySet is a live view of the map; this stub hands out
                        // a copy of the keys taken at the time of the call.
                        return new JavaKeySet(new List<string>(entries.Keys));
                    case "get":
                        string value;
                        return entries.TryGetValue(Convert.ToString(args[0]), out value) ? value : null;
                    default:
                        // Any other HashMap method, such as size or containsKey, throws
                        // NoSuchMethodError here, although the real map answers it.
                        return base.Call(method, args);
                }
            }
        }

        private sealed class JavaKeySet : JavaObject
        {
            private readonly List<string> keys;

            public JavaKeySet(List<string> keys) : base("java.util.Set")
            {
                this.keys = keys;
            }

            public override object Call(string method, object[] args)
            {
                return method == "iterator" ? new JavaIterator(keys) : base.Call(method, args);
            }
        }

        private sealed class JavaIterator : JavaObject
        {
            private readonly List<string> items;
            private int next;

            public JavaIterator(List<string> items) : base("java.util.Iterator")
            {
                this.items = items;
            }

            public override object Call(string method, object[] args)
            {
                switch (method)
                {
                    case "hasNext":
                        return next < items.Count;
                    case "next":
                        if (next >= items.Count)
                        {
                            throw new AndroidJavaException("java.util.NoSuchElementException");
                        }
                        return items[next++];
                    default:
                        return base.Call(method, args);
                }
            }
        }

        /// <summary>The hms pay calls: no purchase completes. doPay answers the game's AndroidCustomAPI
        /// object with a failure; checkPay finds no purchase to restore.</summary>
        private sealed class APIApp : JavaClass
        {
            public override object CallStatic(string method, object[] args)
            {
                switch (method)
                {
                    case "doPay":
                        string product = Convert.ToString(args[0]);
                        Debug.Log("APIApp.doPay(" + product + "): no purchase completes");
                        GameObject receiver = GameObject.Find("AndroidCustomAPI");
                        if (receiver != null)
                        {
                            receiver.SendMessage("OnFailureCall", product, SendMessageOptions.DontRequireReceiver);
                        }
                        return null;
                    case "checkPay":
                        Debug.Log("APIApp.checkPay: no purchase to restore");
                        return null;
                    default:
                        return base.CallStatic(method, args);
                }
            }
        }
    }
}
