// Stand-in for Unity's engine API (UnityEngine.SceneManagement): scenes built by host-registered builders, loaded at the frame's end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    internal sealed class SceneData {
        public string name; public int buildIndex = -1; public int handle; public bool loaded;
    }

    public struct Scene : IEquatable<Scene> {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public int handle => data?.handle ?? 0;
        /// <summary>
        /// The path is always built under Assets/Scenes from the scene name, unlike Unity, which
        /// reports where the scene asset really lies.
        /// </summary>
        public string path => data == null ? null : "Assets/Scenes/" + data.name + ".unity";
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() {
            var d = data;
            return d == null ? new GameObject[0] : Engine.SceneObjects(true).Where(g => g.tr.parentTr == null && g.sceneData == d).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public struct LoadSceneParameters {
        public LoadSceneMode loadSceneMode { get; set; }
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; }
    }


    public static class SceneManager {
        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(SceneData scene, LoadSceneMode mode, AsyncOperation op)> pending = new List<(SceneData, LoadSceneMode, AsyncOperation)>();
        static int lastHandle;
        static SceneData active, building;
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1, loaded = true };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // ---- host API ----
        public static void RegisterScene(string name, Action build) {
            int i = BuildIndexOf(name);
            if (i >= 0) registered[i] = (name, build); else registered.Add((name, build));
        }
        internal static int BuildIndexOf(string name) => registered.FindIndex(r => r.name == name);
        internal static string NameOf(int index) => registered[index].name;
        internal static SceneData SceneForNewObjects => building ?? Active;
        static SceneData Active {
            get {
                if (active == null) { active = new SceneData { name = "Untitled", handle = ++lastHandle, loaded = true }; loaded.Add(active); }
                return active;
            }
        }
        internal static void ResetAll() {
            registered.Clear(); loaded.Clear(); pending.Clear(); active = building = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        public static int sceneCountInBuildSettings => registered.Count;
        public static Scene GetActiveScene() => new Scene(Active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(BuildIndexOf(sceneName), sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, null, mode);
        public static void LoadScene(string sceneName, LoadSceneParameters parameters) => LoadScene(sceneName, parameters.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(BuildIndexOf(sceneName), sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, null, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);

        static AsyncOperation Queue(int index, string name, LoadSceneMode mode) {
            if (index < 0 || index >= registered.Count) {
                Debug.LogError(name != null
                    ? $"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                    : $"Cannot load scene: Invalid scene build index {index}.");
                return null;
            }
            // Progress reads 0.9 from the start instead of rising from 0, and the operation
            // completes only when RunPendingLoads builds the scene.
            var op = new AsyncOperation { prog = 0.9f };
            pending.Add((new SceneData { name = registered[index].name, buildIndex = index, handle = ++lastHandle }, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(loaded.FirstOrDefault(s => s.name == sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.data);
        /// <summary>
        /// options is ignored, so UnloadAllEmbeddedSceneObjects has no effect here.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(sceneName);
        static AsyncOperation Unload(SceneData d) {
            // Unloading happens at once, within this call: roots are destroyed and sceneUnloaded
            // is raised before it returns, and even the last loaded scene is unloaded. Unity
            // unloads over later frames and refuses to unload the last scene.
            if (d == null || !d.loaded) return null;
            foreach (var g in new Scene(d).GetRootGameObjects()) Engine.DestroyNow(g);
            d.loaded = false;
            loaded.Remove(d);
            if (active == d) active = loaded.FirstOrDefault();
            Raise(sceneUnloaded, new Scene(d));
            var op = new AsyncOperation(); op.Complete();
            return op;
        }

        static void Raise(Delegate handlers, params object[] args) {
            if (handlers == null) return;
            foreach (var h in handlers.GetInvocationList())
                try { h.DynamicInvoke(args); } catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal static void RunPendingLoads() {
            while (pending.Count > 0) {
                int i = pending.FindIndex(p => p.op.allowSceneActivation);
                if (i < 0) return;
                var (d, mode, op) = pending[i];
                pending.RemoveAt(i);
                var old = Active;
                if (mode == LoadSceneMode.Single) {
                    foreach (var s in loaded.ToArray()) {
                        foreach (var g in new Scene(s).GetRootGameObjects()) Engine.DestroyNow(g);
                        s.loaded = false;
                        Raise(sceneUnloaded, new Scene(s));
                    }
                    loaded.Clear();
                }
                d.loaded = true;
                loaded.Add(d);
                if (mode == LoadSceneMode.Single) active = d;
                building = d;
                try { registered[d.buildIndex].build?.Invoke(); }
                catch (Exception ex) { Debug.LogException(ex); }
                finally { building = null; }
                if (mode == LoadSceneMode.Single) { Time.LevelLoaded(); if (old != d) Raise(activeSceneChanged, new Scene(old), new Scene(d)); }
                Raise(sceneLoaded, new Scene(d), mode);
                op.Complete();
            }
        }
    }
}
