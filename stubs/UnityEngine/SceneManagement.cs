// Stand-in for the Unity engine's scene manager: the host registers each scene by name, in build
// order, as a method that builds its objects; a load replaces every object but those kept across
// loads, at the start of the next frame. An additive load keeps the loaded scenes and the active one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A load request only records the scene, and the next Frame carries it out. That load destroys
    /// the loaded scenes' objects unless it is additive, then builds the new scene through
    /// Player.Build and marks the returned operation done. Objects kept across loads live in a
    /// separate scene whose roots every lookup includes.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal int handle;
        internal string name = string.Empty;
        internal int buildIndex = -1;
        internal bool loaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData data;

        public string name { get { return data?.name; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public bool isLoaded { get { return data != null && data.loaded; } }

        public GameObject[] GetRootGameObjects()
        {
            // A scene that is not loaded gives an empty array here, where Unity throws an
            // ArgumentException.
            return data != null && data.loaded ? data.roots.ToArray() : new GameObject[0];
        }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> buildOrder = new List<KeyValuePair<string, Action>>();
        static readonly SceneData kept = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        static SceneData active = new SceneData { loaded = true };
        static readonly List<SceneData> loaded = new List<SceneData> { active };
        static SceneData pending;
        static bool pendingAdditive;
        static AsyncOperation pendingOperation;
        static int handles = 1;

        /// <summary>Host: adds a scene to the build, after those already there.</summary>
        public static void AddScene(string name, Action build)
        {
            buildOrder.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return new Scene { data = active }; }

        public static Scene GetSceneByName(string name)
        {
            SceneData found = loaded.Find(s => s.name == name);
            if (found != null) return new Scene { data = found };
            if (pending != null && pending.name == name) return new Scene { data = pending };
            return new Scene();
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Request(buildOrder.FindIndex(s => s.Key == sceneName), "'" + sceneName + "'");
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = LoadSceneAsync(sceneName);
            pendingAdditive = mode == LoadSceneMode.Additive;
            return operation;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }

        /// <summary>Its objects go at once and are destroyed at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || loaded.Count == 1) return null;
            foreach (GameObject go in scene.data.roots) Object.Destroy(go);
            scene.data.loaded = false;
            loaded.Remove(scene.data);
            if (active == scene.data) active = loaded[0];
            return new AsyncOperation { isDone = true };
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Request(sceneBuildIndex < buildOrder.Count ? sceneBuildIndex : -1, "with build index " + sceneBuildIndex);
        }

        static AsyncOperation Request(int index, string what)
        {
            if (index < 0)
            {
                Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pending = new SceneData { handle = ++handles, name = buildOrder[index].Key, buildIndex = index };
            pendingAdditive = false;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            SceneData next = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            // An additive load leaves the active scene as it was; a single load makes the new one active.
            SceneData activeAfter = pendingAdditive ? active : next;
            if (!pendingAdditive)
            {
                foreach (SceneData scene in loaded)
                {
                    foreach (GameObject go in scene.roots.ToList()) Player.DestroyNow(go);
                    scene.loaded = false;
                }
                loaded.Clear();
            }
            active = next;
            loaded.Add(next);
            Time.LevelLoaded();
            Player.Build(buildOrder[next.buildIndex].Value);
            next.loaded = true;
            active = activeAfter;
            operation.isDone = true;
            Player.Print("Scene loaded: " + next.name);
        }

        internal static void AddRoot(GameObject go) { if (!go.isAsset) (go.scene = active).roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { go.scene?.roots.Remove(go); }

        internal static void KeepAcrossLoads(GameObject root)
        {
            if (root.scene == kept || root.transform.parent != null) return;
            RemoveRoot(root);
            (root.scene = kept).roots.Add(root);
        }

        internal static IEnumerable<GameObject> AllRoots() { return loaded.SelectMany(s => s.roots).Concat(kept.roots).ToList(); }

        internal static void Clear()
        {
            active = new SceneData { loaded = true };
            loaded.Clear();
            loaded.Add(active);
            kept.roots.Clear();
            pending = null;
            buildOrder.Clear();
        }
    }
}
