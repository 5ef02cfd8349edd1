// Stand-in for UnityEngine.SceneManagement (Unity engine scenes). Level scenes are engine scenes that are not
// written: a scene loads empty. Loading a single scene destroys what DontDestroyOnLoad did not keep, makes the
// new scene active and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        internal static readonly HashSet<int> s_Loaded = new HashSet<int>();
        internal const int PrefabHandle = -2;

        public int handle { get { return m_Handle; } }
        public string name { get { return s_Names.TryGetValue(m_Handle, out string n) ? n : null; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        /// <summary>
        /// Any valid scene reports its handle as its build index, including scenes made by
        /// CreateScene; in Unity a scene that is not in the build settings, such as one from
        /// CreateScene, has -1.
        /// </summary>
        public int buildIndex { get { return IsValid() ? m_Handle : -1; } }
        public bool isLoaded { get { return s_Loaded.Contains(m_Handle); } }
        public bool IsValid() { return m_Handle != 0 && s_Names.ContainsKey(m_Handle); }
        internal bool IsPrefabHolder { get { return m_Handle == PrefabHandle; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.Where(g => g.transform.parent == null && g.m_Scene.m_Handle == h).ToArray();
        }
        public override int GetHashCode() { return m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
    }

    public static class SceneManager
    {
        static int s_NextHandle = 1;
        static Scene s_Active;
        static readonly List<Scene> s_Scenes = new List<Scene>();
        internal static Scene DontDestroyScene { get { return Named(-1, "DontDestroyOnLoad"); } }
        internal static Scene PrefabScene { get { return Named(Scene.PrefabHandle, "Prefabs"); } }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static Scene Named(int handle, string name)
        {
            Scene.s_Names[handle] = name;
            return new Scene { m_Handle = handle };
        }

        public static int sceneCount { get { return s_Scenes.Count; } }
        /// <summary>
        /// Counts the scenes loaded right now, so it is 0 before any load; Unity counts the scenes
        /// in the build settings whether they are loaded or not.
        /// </summary>
        public static int sceneCountInBuildSettings { get { return s_Scenes.Count; } }
        public static Scene GetActiveScene() { return s_Active; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = s_Active;
            s_Active = scene;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return s_Scenes[index]; }
        public static Scene GetSceneByName(string name) { return s_Scenes.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneByBuildIndex(int index) { return s_Scenes.FirstOrDefault(s => s.buildIndex == index); }

        public static Scene CreateScene(string sceneName)
        {
            Scene s = Named(s_NextHandle++, sceneName);
            Scene.s_Loaded.Add(s.m_Handle);
            s_Scenes.Add(s);
            if (!s_Active.IsValid()) s_Active = s;
            return s;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// Loads at once inside the call and accepts any name; Unity's LoadScene finishes loading
        /// in the next frame and fails for a name that is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(GetSceneByBuildIndex(sceneBuildIndex).name); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.Begin(() => Load(sceneName, mode));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex).name, mode);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in s_Scenes.ToArray()) Unload(old);
            }
            Scene s = CreateScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                SetActiveScene(s);
                Time.MarkLevelLoaded();
            }
            sceneLoaded?.Invoke(s, mode);
        }

        /// <summary>
        /// The last loaded scene can be unloaded here, which leaves no scene loaded and no active
        /// scene; Unity refuses to unload the last loaded scene.
        /// </summary>
        static void Unload(Scene scene)
        {
            foreach (GameObject go in scene.GetRootGameObjects()) go.DestroyNow();
            s_Scenes.Remove(scene);
            Scene.s_Loaded.Remove(scene.m_Handle);
            if (s_Active == scene) s_Active = default(Scene);
            sceneUnloaded?.Invoke(scene);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            op.Begin(() => Unload(scene));
            return op;
        }
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) { Unload(GetSceneByName(sceneName)); return true; }

        internal static void ResetAll()
        {
            s_Scenes.Clear();
            Scene.s_Loaded.Clear();
            s_Active = default(Scene);
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
