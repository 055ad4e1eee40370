// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene and SceneManager (scenes registered with SceneManager.RegisterScene, a stand-in extra).
// A scene is registered by name with the code that builds it; loading runs that code, and the objects
// it creates belong to the scene.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>One loaded scene: its objects and its state.</summary>
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public int handle;
        public bool isLoaded;
        /// <summary>True while the scene's build action runs; Awake/OnEnable wait until it returns.</summary>
        public bool building;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;

        public static bool operator ==(Scene lhs, Scene rhs) => ReferenceEquals(lhs.m_Data, rhs.m_Data);
        public static bool operator !=(Scene lhs, Scene rhs) => !ReferenceEquals(lhs.m_Data, rhs.m_Data);
        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        sealed class Registration
        {
            public string Name;
            public Action Build;
        }

        sealed class PendingLoad
        {
            public AsyncOperation Operation;
            public int Index;
            public LoadSceneMode Mode;
        }

        static readonly List<Registration> s_Registered = new List<Registration>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<PendingLoad> s_AsyncLoads = new List<PendingLoad>();
        static readonly List<PendingLoad> s_QueuedLoads = new List<PendingLoad>();
        static SceneData s_Active;
        static SceneData s_Building;
        static SceneData s_DontDestroy;
        static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// Stand-in extra: registers a scene by name with the code that builds it. The build index is
        /// the registration order (0-based). Registering a name again replaces its build code.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            int i = s_Registered.FindIndex(r => r.Name == name);
            if (i >= 0)
                s_Registered[i].Build = build;
            else
                s_Registered.Add(new Registration { Name = name, Build = build });
        }

        public static Scene GetActiveScene() => new Scene(EnsureActive());

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
                if (NameMatches(s.name, name))
                    return new Scene(s);
            return new Scene(null);
        }

        // ----- Loading -----------------------------------------------------------------------

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Loads a registered scene: at once outside a frame, at the end of the frame inside one.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = FindRegistration(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            LoadSceneNowOrAtEndOfFrame(index, mode);
        }

        static void LoadSceneNowOrAtEndOfFrame(int index, LoadSceneMode mode)
        {
            if (EngineLoop.s_InFrame)
                s_QueuedLoads.Add(new PendingLoad { Index = index, Mode = mode });
            else
                DoLoad(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Loads over a few frames: progress rises by 0.3 a frame up to 0.9 and stays there while
        /// allowSceneActivation is false; once allowed, the next frame swaps the scenes and the operation is done.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = FindRegistration(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            return QueueAsync(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Registered.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return QueueAsync(sceneBuildIndex, mode);
        }

        static AsyncOperation QueueAsync(int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_AsyncLoads.Add(new PendingLoad { Operation = op, Index = index, Mode = mode });
            return op;
        }

        // ----- Unloading ---------------------------------------------------------------------

        /// <summary>Destroys the objects of the loaded scene of that name; false if none is loaded.</summary>
        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances. See Scripting reference for more details.")]
        public static bool UnloadScene(string sceneName) => Unload(FindLoaded(sceneName));

        static bool Unload(SceneData scene)
        {
            if (scene == null || !scene.isLoaded || !s_Loaded.Contains(scene))
                return false;
            if (s_Loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + ", is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return false;
            }
            UnloadInternal(scene);
            return true;
        }

        static void UnloadInternal(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray())
                EngineLoop.DestroyNow(root, true);
            scene.roots.Clear();
            scene.isLoaded = false;
            s_Loaded.Remove(scene);
            sceneUnloaded?.Invoke(new Scene(scene));
            if (ReferenceEquals(s_Active, scene))
                SetActive(s_Loaded.Count > 0 ? s_Loaded[0] : null);
        }

        // ----- Internals used by the engine stand-in -----------------------------------------

        static bool NameMatches(string sceneName, string asked)
        {
            if (asked == null) return false;
            string n = asked.Replace('\\', '/');
            int slash = n.LastIndexOf('/');
            if (slash >= 0) n = n.Substring(slash + 1);
            if (n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) n = n.Substring(0, n.Length - 6);
            return string.Equals(sceneName, n, StringComparison.OrdinalIgnoreCase);
        }

        static int FindRegistration(string sceneName)
        {
            return s_Registered.FindIndex(r => NameMatches(r.Name, sceneName));
        }

        static SceneData FindLoaded(string sceneName)
        {
            foreach (SceneData s in s_Loaded)
                if (NameMatches(s.name, sceneName))
                    return s;
            return null;
        }

        static void SetActive(SceneData scene)
        {
            SceneData previous = s_Active;
            s_Active = scene;
            if (!ReferenceEquals(previous, scene) && scene != null)
                activeSceneChanged?.Invoke(new Scene(previous), new Scene(scene));
        }

        /// <summary>The active scene; an untitled one ("", build index -1) when nothing is loaded.</summary>
        static SceneData EnsureActive()
        {
            if (s_Active == null)
            {
                var untitled = new SceneData { name = string.Empty, buildIndex = -1, handle = ++s_NextHandle, isLoaded = true };
                s_Loaded.Add(untitled);
                s_Active = untitled;
            }
            return s_Active;
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (s_DontDestroy == null)
                    s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = ++s_NextHandle, isLoaded = true };
                return s_DontDestroy;
            }
        }

        /// <summary>Places a new root object in the scene being built, else in the active scene.</summary>
        internal static void AddNewRoot(GameObject go)
        {
            SceneData scene = s_Building ?? EnsureActive();
            go.m_Scene = scene;
            go.m_BuildScene = s_Building;
            scene.roots.Add(go);
        }

        internal static SceneData SceneForNewObjects => s_Building ?? EnsureActive();

        /// <summary>The scene whose build action is running, or null.</summary>
        internal static SceneData BuildingScene => s_Building;

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_Scene == null || ReferenceEquals(root.m_Scene, DontDestroyScene))
                return;
            root.m_Scene.roots.Remove(root);
            root.SetSceneRecursive(DontDestroyScene);
            DontDestroyScene.roots.Add(root);
            root.RefreshActivation();
        }

        /// <summary>Single: unloads every loaded scene (DontDestroyOnLoad objects stay); then builds the new scene.</summary>
        static void DoLoad(int index, LoadSceneMode mode)
        {
            Registration reg = s_Registered[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                    UnloadInternal(old);
            }

            var scene = new SceneData { name = reg.Name, buildIndex = index, handle = ++s_NextHandle, isLoaded = true };
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null)
                SetActive(scene);

            SceneData previousBuilding = s_Building;
            s_Building = scene;
            scene.building = true;
            try
            {
                reg.Build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                scene.building = false;
                s_Building = previousBuilding;
            }

            // Awake/OnEnable for everything the build created (also objects it moved to DontDestroyOnLoad).
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                if (!ReferenceEquals(go.m_BuildScene, scene))
                    continue;
                go.m_BuildScene = null;
                GameObject root = go.transform.root.gameObject;
                if (!roots.Contains(root))
                    roots.Add(root);
            }
            foreach (GameObject root in roots)
                if (!root.m_Destroyed)
                    root.RefreshActivation();

            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        /// <summary>Called once a frame: the first pending async load advances (loads run one at a time, in order).</summary>
        internal static void AdvanceAsyncOperations()
        {
            if (s_AsyncLoads.Count == 0)
                return;
            PendingLoad load = s_AsyncLoads[0];
            AsyncOperation op = load.Operation;
            if (op.progress < 0.9f)
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                return;
            }
            if (!op.allowSceneActivation)
                return;
            s_AsyncLoads.RemoveAt(0);
            DoLoad(load.Index, load.Mode);
            op.Complete();
        }

        /// <summary>Called at the end of a frame: scene loads asked for during the frame.</summary>
        internal static void ProcessQueuedLoads()
        {
            while (s_QueuedLoads.Count > 0)
            {
                PendingLoad load = s_QueuedLoads[0];
                s_QueuedLoads.RemoveAt(0);
                DoLoad(load.Index, load.Mode);
            }
        }

        internal static void ResetAll()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_AsyncLoads.Clear();
            s_QueuedLoads.Clear();
            s_Active = null;
            s_Building = null;
            s_DontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
