// Stand-in for Unity's player loop (not a Unity type): EngineLoop runs the frames and the life cycle
// of scripts (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke timers, deferred destroys and scene loads; the host and the tests drive it.
//
// Stand-in-only public API:
//   EngineLoop.Boot(string persistentDataPath, string streamingAssetsPath)  calls every
//       [RuntimeInitializeOnLoadMethod] of the Game assembly, loads scene 0, runs one frame
//   EngineLoop.Frame()                      one frame of 1/60 s
//   EngineLoop.RunFor(float seconds)        frames of 1/60 s for that much real time
//   EngineLoop.Reset()                      destroys everything and clears the engine's statics (tests);
//       the other areas may implement the partial hooks InputReset / PhysicsReset / MediaReset for theirs
//   EngineLoop.QuitRequested                set by Application.Quit
//   EngineLoop.SendApplicationPause(bool) / SendApplicationFocus(bool)  sent to every awake script
//       on an active object (Boot sends focus true before the first frame)
//   EngineLoop.SendApplicationQuit()        OnApplicationQuit to all, then unloads every object
//
// Per-frame order: Start of new scripts; FixedUpdate, PhysicsStep, WaitForFixedUpdate coroutines;
// Start; Update; Invoke timers; coroutines (null, WaitForSeconds, custom instructions, AsyncOperation);
// LateUpdate; MediaStep; WaitForEndOfFrame coroutines; deferred destroys; scene loads; InputEndFrame.
//
// "Placement": components created between BeginPlacement and EndPlacement (a sceneLoaded handler,
// an Instantiate, an AddComponent) are put in place when the outermost EndPlacement runs: first their
// serialized fields are filled (Serialization.Fill), then Awake/OnEnable run for the active ones in
// creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        // hooks implemented by the other areas (each exactly once)
        static partial void InputEndFrame();
        static partial void PhysicsStep(float dt);
        static partial void MediaStep(float dt);

        // optional hooks called by Reset, so that each area can clear its own statics (tests)
        static partial void InputReset();
        static partial void PhysicsReset();
        static partial void MediaReset();

        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Coroutine,
            AsyncOperation
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        private static int s_PlacementDepth;
        private static int s_FixedStamp;
        private static int s_EndStamp;

        public static bool QuitRequested { get; internal set; }

        #region Host API

        public static void Boot(string persistentDataPath, string streamingAssetsPath)
        {
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            if (streamingAssetsPath != null) Application.streamingAssetsPath = streamingAssetsPath;
            foreach (MethodInfo m in RuntimeInitializeMethods())
            {
                try
                {
                    m.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            // Every [RuntimeInitializeOnLoadMethod] has already run at this point, including the
            // AfterSceneLoad ones (order 4, the attribute's default). Unity runs those only after
            // the first scene has loaded and its objects have received Awake.
            SceneManager.LoadScene(0);
            SceneManager.ProcessLoads();
            // the player's window gains focus before the first frame
            SendApplicationFocus(true);
            Frame();
        }

        private static IEnumerable<MethodInfo> RuntimeInitializeMethods()
        {
            List<KeyValuePair<int, MethodInfo>> list = new List<KeyValuePair<int, MethodInfo>>();
            foreach (Type t in GameTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null || m.GetParameters().Length != 0) continue;
                    // SubsystemRegistration, AfterAssembliesLoaded, BeforeSplashScreen, BeforeSceneLoad, AfterSceneLoad
                    int order;
                    switch (a.loadType)
                    {
                        case RuntimeInitializeLoadType.SubsystemRegistration: order = 0; break;
                        case RuntimeInitializeLoadType.AfterAssembliesLoaded: order = 1; break;
                        case RuntimeInitializeLoadType.BeforeSplashScreen: order = 2; break;
                        case RuntimeInitializeLoadType.BeforeSceneLoad: order = 3; break;
                        default: order = 4; break;
                    }
                    list.Add(new KeyValuePair<int, MethodInfo>(order, m));
                }
            }
            return list.OrderBy(p => p.Key).Select(p => p.Value).ToList();
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.Advance();
            RunStarts();
            // This gives one FixedUpdate, one physics step of Time.deltaTime and one round of
            // WaitForFixedUpdate resumes per frame, and none while timeScale is zero. Unity
            // instead runs FixedUpdate zero or more times a frame, in steps of
            // Time.fixedDeltaTime.
            if (Time.timeScale > 0f)
            {
                RunMessage("FixedUpdate");
                Hook(() => PhysicsStep(Time.deltaTime));
                s_FixedStamp++;
                ResumeCoroutines(co => co.m_Wait == WaitKind.FixedUpdate && co.m_WaitStamp < s_FixedStamp);
            }
            RunStarts();
            RunMessage("Update");
            RunInvokes();
            ResumeCoroutines(ReadyInUpdate);
            RunMessage("LateUpdate");
            Hook(() => MediaStep(Time.deltaTime));
            s_EndStamp++;
            ResumeCoroutines(co => co.m_Wait == WaitKind.EndOfFrame && co.m_WaitStamp < s_EndStamp);
            // Destroys that are due run only after the WaitForEndOfFrame coroutines, so those
            // coroutines still see an object destroyed without delay this frame. Unity carries out
            // such destroys before rendering, which comes before those coroutines.
            RunDestroys();
            SceneManager.ProcessLoads();
            Hook(() => InputEndFrame());
        }

        public static void SendApplicationPause(bool pauseStatus)
        {
            Broadcast("OnApplicationPause", pauseStatus);
        }

        public static void SendApplicationFocus(bool hasFocus)
        {
            Broadcast("OnApplicationFocus", hasFocus);
        }

        // the application ends: OnApplicationQuit to all scripts, then every object is unloaded
        // (OnDisable, OnDestroy), as when a player quits
        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.IsLive && go.transform.parent == null) DestroyNow(go);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            }
            s_GameObjects.Clear();
            s_ScriptableObjects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Pending.Clear();
            s_PlacementDepth = 0;
            s_FixedStamp = 0;
            s_EndStamp = 0;
            QuitRequested = false;
            Time.ResetAll();
            Random.ResetState();
            SceneManager.ResetAll();
            Resources.ResetAll();
            Assets.ResetAll();
            Application.ResetAll();
            PlayerPrefs.ResetAll();
            Hook(() => InputReset());
            Hook(() => PhysicsReset());
            Hook(() => MediaReset());
        }

        private static void Hook(Action hook)
        {
            try
            {
                hook();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken || !mb.gameObject.activeInHierarchy) continue;
                SendTo(mb, message, arg);
            }
        }

        #endregion

        #region Registry and Find

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        // the ScriptableObjects in memory, found by FindObjectOfType like Unity's loaded objects
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.IsLive) yield return go;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in LiveGameObjects())
                {
                    if (includeInactive || go.activeInHierarchy) yield return go;
                }
                yield break;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                {
                    // like Unity: no assets, nothing marked DontSave
                    if (so.m_Destroyed || so.m_IsAsset || (so.hideFlags & HideFlags.DontSave) != 0) continue;
                    if (type.IsInstanceOfType(so)) yield return so;
                }
                yield break;
            }
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface) yield break;
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        private static Type[] s_GameTypes;

        internal static Type[] GameTypes()
        {
            if (s_GameTypes == null)
            {
                try
                {
                    s_GameTypes = typeof(EngineLoop).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    s_GameTypes = e.Types.Where(t => t != null).ToArray();
                }
            }
            return s_GameTypes;
        }

        // a type of the Game assembly by full name, else by simple name
        internal static Type FindGameType(string name)
        {
            Type found = null;
            foreach (Type t in GameTypes())
            {
                if (t.FullName == name) return t;
                if (found == null && t.Name == name) found = t;
            }
            return found;
        }

        #endregion

        #region Components and life cycle

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed)
            {
                Debug.LogError("AddComponent on a destroyed GameObject");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return MakeRectTransform(go);
            BeginPlacement();
            try
            {
                // [DisallowMultipleComponent] is not checked here, so a second component of such a
                // type is added. Unity refuses to add it.
                foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
                {
                    foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    {
                        if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
                    }
                }
                Component c = (Component)Activator.CreateInstance(type, true);
                AttachNew(go, c);
                return c;
            }
            finally
            {
                EndPlacement();
            }
        }

        // attaches a freshly made component; a script waits for placement (EndPlacement)
        internal static void AttachNew(GameObject go, Component c)
        {
            go.AttachComponent(c);
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                mb.m_PendingPlacement = true;
                s_Pending.Add(mb);
            }
        }

        // replaces the plain Transform of go with a RectTransform (same place in the hierarchy)
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            if (old is RectTransform rt) return rt;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static void BeginPlacement()
        {
            s_PlacementDepth++;
        }

        internal static void EndPlacement()
        {
            s_PlacementDepth--;
            if (s_PlacementDepth > 0) return;
            s_PlacementDepth = 0;
            while (s_Pending.Count > 0)
            {
                MonoBehaviour[] batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_Destroyed || !mb.gameObject.IsLive) continue;
                    try
                    {
                        Serialization.Fill(mb);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_PendingPlacement = false;
                    AwakeAndEnable(mb);
                }
            }
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_PendingPlacement || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
                if (!mb.m_Started && !s_StartQueue.Contains(mb)) s_StartQueue.Add(mb);
            }
        }

        // go has just become active in the hierarchy
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.gameObject.m_IsActive) Activate(child.gameObject);
            }
        }

        // go has just become inactive in the hierarchy
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    StopCoroutines(mb, co => true);
                    if (mb.m_EnableCalled)
                    {
                        mb.m_EnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_IsActive) Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_Awoken || mb.m_PendingPlacement) return;
            if (mb.enabled)
            {
                if (!mb.m_EnableCalled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_EnableCalled = true;
                    Call(mb, "OnEnable");
                    if (!mb.m_Started && !s_StartQueue.Contains(mb)) s_StartQueue.Add(mb);
                }
            }
            else if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        private static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, 0);
                if (m != null) Invoke(mb, m, null);
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        private static void RunDestroys()
        {
            if (s_Destroys.Count == 0) return;
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                if (Time.time >= s_Destroys[i].Value)
                {
                    due.Add(s_Destroys[i].Key);
                    s_Destroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                if (!o.m_Destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component of " + t.gameObject.name + " is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.m_Dying = true;
                if (obj is ScriptableObject)
                {
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
                if (obj is ScriptableObject so) s_ScriptableObjects.Remove(so);
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.m_Dying = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
                s_Pending.Remove(mb);
            }
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all) g.m_Dying = true;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        StopCoroutines(mb, co => true);
                        CancelInvokes(mb, null);
                        if (mb.m_EnableCalled)
                        {
                            mb.m_EnableCalled = false;
                            Call(mb, "OnDisable");
                        }
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Call(mb, "OnDestroy");
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, co => true);
                        CancelInvokes(mb, null);
                        s_Behaviours.Remove(mb);
                        s_Pending.Remove(mb);
                    }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
            Transform t = go.transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Collect(child.gameObject, all);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == owner && !co.m_Finished && which(co)) Finish(co);
            }
        }

        private static void Step(Coroutine co)
        {
            if (co.m_Running || co.m_Finished) return;
            co.m_Running = true;
            try
            {
                while (!co.m_Finished)
                {
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        break;
                    }
                    IEnumerator top = co.m_Stack.Peek();
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish(co);
                        break;
                    }
                    if (co.m_Finished) break;
                    if (!more)
                    {
                        co.m_Stack.Pop();
                        continue;
                    }
                    object y = top.Current;
                    if (y is IEnumerator nested)
                    {
                        co.m_Stack.Push(nested);
                        continue;
                    }
                    if (y is Coroutine other && other.m_Finished) continue;
                    SetWait(co, y);
                    break;
                }
            }
            finally
            {
                co.m_Running = false;
            }
        }

        private static void SetWait(Coroutine co, object y)
        {
            co.m_WaitObject = null;
            if (y is WaitForSeconds ws)
            {
                co.m_Wait = WaitKind.Seconds;
                co.m_WaitStamp = Time.frameCount;
                co.m_ResumeTime = Time.time + ws.m_Seconds;
            }
            else if (y is WaitForFixedUpdate)
            {
                co.m_Wait = WaitKind.FixedUpdate;
                co.m_WaitStamp = s_FixedStamp;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.m_Wait = WaitKind.EndOfFrame;
                co.m_WaitStamp = s_EndStamp;
            }
            else if (y is Coroutine other)
            {
                co.m_Wait = WaitKind.Coroutine;
                co.m_WaitObject = other;
            }
            else if (y is AsyncOperation op)
            {
                co.m_Wait = WaitKind.AsyncOperation;
                co.m_WaitObject = op;
            }
            else
            {
                co.m_Wait = WaitKind.NextFrame;
                co.m_WaitStamp = Time.frameCount;
            }
        }

        private static bool ReadyInUpdate(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitKind.NextFrame:
                    return Time.frameCount > co.m_WaitStamp;
                case WaitKind.Seconds:
                    return Time.frameCount > co.m_WaitStamp && Time.time >= co.m_ResumeTime;
                case WaitKind.AsyncOperation:
                    return ((AsyncOperation)co.m_WaitObject).isDone;
                case WaitKind.Coroutine:
                    return ((Coroutine)co.m_WaitObject).m_Finished;
                default:
                    return false;
            }
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Finished || co.m_Running || !ready(co)) continue;
                co.m_Wait = WaitKind.None;
                Step(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            if (co.m_Finished) return;
            co.m_Finished = true;
            co.m_Stack.Clear();
            s_Coroutines.Remove(co);
            // those waiting on it go on at once
            foreach (Coroutine waiter in s_Coroutines.ToArray())
            {
                if (!waiter.m_Finished && waiter.m_Wait == WaitKind.Coroutine && ReferenceEquals(waiter.m_WaitObject, co))
                {
                    waiter.m_Wait = WaitKind.None;
                    Step(waiter);
                }
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (owner.m_Destroyed) return;
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.owner == owner && (method == null || e.method == method))
                {
                    e.cancelled = true;
                    s_Invokes.Remove(e);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.owner == owner && (method == null || e.method == method)) return true;
            }
            return false;
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.due) continue;
                if (e.rate > 0f) e.due += e.rate;
                else s_Invokes.Remove(e);
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, 0);
                if (m != null) Invoke(e.owner, m, null);
            }
        }

        #endregion

        #region Messages by reflection

        private static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> s_Methods =
            new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

        // methods of that name in t and its bases below MonoBehaviour (and below ScriptableObject),
        // most derived first
        private static List<MethodInfo> Methods(Type t, string name)
        {
            Dictionary<string, List<MethodInfo>> byName;
            if (!s_Methods.TryGetValue(t, out byName))
            {
                byName = new Dictionary<string, List<MethodInfo>>();
                for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(Object); k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsGenericMethodDefinition) continue;
                        List<MethodInfo> list;
                        if (!byName.TryGetValue(m.Name, out list))
                        {
                            list = new List<MethodInfo>();
                            byName[m.Name] = list;
                        }
                        list.Add(m);
                    }
                }
                s_Methods[t] = byName;
            }
            List<MethodInfo> found;
            return byName.TryGetValue(name, out found) ? found : null;
        }

        private static MethodInfo FindMethod(Type t, string name, int parameterCount)
        {
            List<MethodInfo> list = Methods(t, name);
            if (list == null) return null;
            foreach (MethodInfo m in list)
            {
                if (m.GetParameters().Length == parameterCount) return m;
            }
            return null;
        }

        private static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine, m.Name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // calls a parameterless message of a script (Awake, Start, OnEnable, ...) if it has one
        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m != null) Invoke(mb, m, null);
        }

        // the same for any object (ScriptableObject's Awake, OnEnable, ...)
        internal static void CallMessage(object target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message, 0);
            if (m != null) Invoke(target, m, null);
        }

        // SendMessage: the method of that name taking the value, or taking nothing; true if there was one
        internal static bool SendTo(MonoBehaviour mb, string message, object value)
        {
            List<MethodInfo> list = Methods(mb.GetType(), message);
            if (list == null) return false;
            foreach (MethodInfo m in list)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(mb, m, new[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in list)
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(mb, m, null);
                    return true;
                }
            }
            return false;
        }

        // StartCoroutine(string): calls the named method (with the value if it takes one) for its enumerator
        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
        {
            List<MethodInfo> list = Methods(mb.GetType(), methodName);
            if (list != null)
            {
                foreach (MethodInfo m in list)
                {
                    int n = m.GetParameters().Length;
                    if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || n > 1) continue;
                    try
                    {
                        return (IEnumerator)m.Invoke(mb, n == 1 ? new[] { value } : null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                        return null;
                    }
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        #endregion
    }
}
