// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes are names in
// the build list that the game's start fills; a load takes effect at the end of the frame: what is not
// DontDestroyOnLoad is destroyed, the scene becomes active, and the sceneLoaded handlers run one at a
// time, the objects each handler creates being put in place right after it returns (EngineLoop).
//
// Stand-in only: SceneManager.buildSceneNames — the build's scene names (index 0 = boot scene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { return SceneManager.Data(m_Handle)?.name; }
        }

        public string path
        {
            // This stub builds the path from the scene's name under Assets/Scenes, unlike Unity,
            // which gives the scene asset's real path in the project.
            get { return SceneManager.Data(m_Handle) != null ? "Assets/Scenes/" + name + ".unity" : null; }
        }

        public int buildIndex
        {
            get { return SceneManager.Data(m_Handle)?.buildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Data(m_Handle)?.loaded ?? false; }
        }

        public bool IsValid()
        {
            return SceneManager.Data(m_Handle) != null;
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.transform.parent == null && go.m_SceneHandle == m_Handle) list.Add(go);
            }
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }

        public bool Equals(Scene other)
        {
            return m_Handle == other.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && Equals(s);
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        private sealed class LoadRequest
        {
            public int buildIndex;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        internal const int DontDestroyOnLoadHandle = -1;

        // Stand-in only: the build's scene names, in build order (index 0 = the boot scene); the game's start fills it.
        public static readonly List<string> buildSceneNames = new List<string>();

        private static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        private static readonly List<LoadRequest> s_Requests = new List<LoadRequest>();
        private static int s_NextHandle;
        private static int s_ActiveHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            ResetAll();
        }

        internal static void ResetAll()
        {
            s_Scenes.Clear();
            s_Requests.Clear();
            sceneLoaded = null;
            buildSceneNames.Clear();
            s_Scenes[DontDestroyOnLoadHandle] = new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            // the scene that holds what is made before the first load
            s_Scenes[1] = new SceneData { handle = 1, name = "", buildIndex = -1, loaded = true };
            s_ActiveHandle = 1;
            s_NextHandle = 2;
        }

        internal static int ActiveHandle
        {
            get { return s_ActiveHandle; }
        }

        internal static SceneData Data(int handle)
        {
            SceneData d;
            return s_Scenes.TryGetValue(handle, out d) ? d : null;
        }

        internal static Scene SceneOf(int handle)
        {
            return new Scene(handle);
        }

        public static int sceneCountInBuildSettings
        {
            get { return buildSceneNames.Count; }
        }

        public static int sceneCount
        {
            get
            {
                int n = 0;
                foreach (SceneData d in s_Scenes.Values)
                {
                    if (d.loaded && d.handle != DontDestroyOnLoadHandle) n++;
                }
                return n;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveHandle);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Scenes.Values)
            {
                if (d.loaded && d.name == name && d.handle != DontDestroyOnLoadHandle) return new Scene(d.handle);
            }
            return new Scene(0);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData d in s_Scenes.Values)
            {
                if (d.loaded && d.buildIndex == buildIndex && d.handle != DontDestroyOnLoadHandle) return new Scene(d.handle);
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(IndexOf(sceneName), mode, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Request(sceneBuildIndex, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Request(IndexOf(sceneName), mode, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Request(sceneBuildIndex, mode, new AsyncOperation());
        }

        private static int IndexOf(string sceneName)
        {
            int i = buildSceneNames.IndexOf(sceneName);
            if (i < 0)
            {
                // a path "Assets/Scenes/X.unity" names scene X too
                string n = System.IO.Path.GetFileNameWithoutExtension(sceneName ?? "");
                i = buildSceneNames.IndexOf(n);
            }
            if (i < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            }
            return i;
        }

        private static AsyncOperation Request(int buildIndex, LoadSceneMode mode, AsyncOperation operation)
        {
            if (buildIndex < 0 || buildIndex >= buildSceneNames.Count)
            {
                if (buildIndex >= buildSceneNames.Count) Debug.LogError("Cannot load scene: Invalid scene index " + buildIndex + " (" + buildSceneNames.Count + " scenes in the build)");
                return null;
            }
            s_Requests.Add(new LoadRequest { buildIndex = buildIndex, mode = mode, operation = operation });
            return operation;
        }

        // at the end of a frame: the loads requested before it, in order (an async load waits for allowSceneActivation)
        internal static void ProcessLoads()
        {
            int n = s_Requests.Count;
            for (int i = 0; i < n && s_Requests.Count > 0; i++)
            {
                LoadRequest r = s_Requests[0];
                if (r.operation != null && !r.operation.allowSceneActivation) break;
                s_Requests.RemoveAt(0);
                Load(r);
            }
        }

        private static void Load(LoadRequest r)
        {
            if (r.mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                {
                    if (!go.m_Destroyed && go.transform.parent == null && go.m_SceneHandle != DontDestroyOnLoadHandle)
                    {
                        EngineLoop.DestroyNow(go);
                    }
                }
                // Scenes left behind are only marked as unloaded and keep their data, so a Scene
                // value for one still reports IsValid as true and still has its name. In Unity, a
                // scene that has been unloaded is no longer valid.
                foreach (SceneData d in s_Scenes.Values)
                {
                    if (d.handle != DontDestroyOnLoadHandle) d.loaded = false;
                }
            }
            SceneData data = new SceneData { handle = s_NextHandle++, name = buildSceneNames[r.buildIndex], buildIndex = r.buildIndex, loaded = true };
            s_Scenes[data.handle] = data;
            if (r.mode == LoadSceneMode.Single)
            {
                s_ActiveHandle = data.handle;
                Time.levelLoadTime = Time.time;
            }
            Scene scene = new Scene(data.handle);
            // one handler at a time; a handler that the objects put in place add (as scene objects do in
            // their Awake/OnEnable before Unity raises the event) is called too
            HashSet<Delegate> called = new HashSet<Delegate>();
            while (true)
            {
                Delegate d = null;
                if (sceneLoaded != null)
                {
                    foreach (Delegate candidate in sceneLoaded.GetInvocationList())
                    {
                        if (called.Add(candidate))
                        {
                            d = candidate;
                            break;
                        }
                    }
                }
                if (d == null) break;
                EngineLoop.BeginPlacement();
                try
                {
                    ((Action<Scene, LoadSceneMode>)d)(scene, r.mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    EngineLoop.EndPlacement();
                }
            }
            if (r.operation != null) r.operation.Complete();
        }
    }
}
