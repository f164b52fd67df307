// Stand-in for UnityEngine.SceneManagement: scenes are named containers of root objects. Engine scenes are not
// written, so loading a scene (by name or build index) replaces the scene's root objects (those not kept by
// DontDestroyOnLoad) with a scene of that name, empty or built from the scene file the Player gives for it, then
// raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_Handles = 1;
        public readonly string name;
        public readonly int buildIndex;
        public readonly int handle = s_Handles++;
        public bool loaded = true;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name => m_Data?.name;
        public string path => m_Data == null ? null : "Assets/Scenes/" + m_Data.name + ".unity";
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public int handle => m_Data?.handle ?? 0;
        public bool IsValid() => m_Data != null;
        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_Data?.handle ?? 0;
    }

    public static class SceneManager
    {
        /// <summary>The scenes of the build settings, by build index (the Player sets them).</summary>
        public static readonly List<string> buildScenes = new List<string>();
        /// <summary>The scene file (prefab format, see PrefabLoader.BuildScene) that a scene is built from each time it
        /// loads, by scene name; a scene without one loads empty.</summary>
        public static readonly Dictionary<string, string> sceneFiles = new Dictionary<string, string>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active;
        static readonly List<(SceneData scene, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(SceneData, LoadSceneMode, AsyncOperation)>();
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_Active == null) { s_Active = new SceneData("Untitled", -1); s_Loaded.Add(s_Active); }
                return s_Active;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveSceneData);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data)) return false;
            var old = s_Active; s_Active = scene.m_Data;
            activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.FirstOrDefault(s => s.name == name));

        static SceneData Make(string name) => new SceneData(name, buildScenes.IndexOf(name));
        static SceneData Make(int index)
        {
            if (index < 0 || index >= buildScenes.Count) throw new ArgumentException($"Scene with build index {index} couldn't be loaded because it is not in the build settings");
            return new SceneData(buildScenes[index], index);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add((Make(sceneName), mode, null));
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => s_Pending.Add((Make(sceneBuildIndex), mode, null));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(Make(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(Make(sceneBuildIndex), mode);
        static AsyncOperation Queue(SceneData data, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add((data, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            if (scene.m_Data == null || s_Loaded.Count <= 1 || !s_Loaded.Contains(scene.m_Data)) return null;
            Unload(scene.m_Data);
            if (s_Active == scene.m_Data) s_Active = s_Loaded.FirstOrDefault();
            op.Complete();
            return op;
        }

        static void Unload(SceneData s)
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (go && go.transform.parent == null && go.m_Scene == s) go.DestroyNow();
            s.loaded = false;
            s_Loaded.Remove(s);
            sceneUnloaded?.Invoke(new Scene(s));
        }

        /// <summary>Starts a scene as the Player does when it opens its first scene.</summary>
        public static Scene CreateStartScene(string name)
        {
            var s = Make(name);
            s_Loaded.Add(s);
            var old = s_Active;
            s_Active = s;
            if (old != null && !GameObject.s_All.Any(g => g.m_Scene == old)) s_Loaded.Remove(old);
            return new Scene(s);
        }

        internal static void ProcessPending()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; continue; }
                s_Pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                    foreach (var s in s_Loaded.ToArray()) Unload(s);
                s_Loaded.Add(p.scene);
                var old = s_Active;
                if (p.mode == LoadSceneMode.Single || s_Active == null) s_Active = p.scene;
                EngineLoop.s_LevelLoadTime = Time.time;
                if (sceneFiles.TryGetValue(p.scene.name, out var file)) PrefabLoader.BuildScene(file);
                if (old != s_Active) activeSceneChanged?.Invoke(new Scene(old), new Scene(s_Active));
                Debug.Log($"Scene loaded: {p.scene.name}");
                var handlers = sceneLoaded;
                if (handlers != null)
                    foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
                    {
                        try { h(new Scene(p.scene), p.mode); } catch (Exception e) { Debug.LogException(e); }
                    }
                p.op?.Complete();
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Loaded.Clear();
            s_Active = null;
            buildScenes.Clear();
            sceneFiles.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
