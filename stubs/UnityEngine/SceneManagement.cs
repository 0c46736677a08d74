// Stand-in for the Unity engine's scene manager: the host registers each scene by name, in build
// order, as a method that builds its objects; a load replaces every object but those kept across
// loads, at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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
            return data != null && data.loaded ? data.roots.ToArray() : new GameObject[0];
        }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> buildOrder = new List<KeyValuePair<string, Action>>();
        static readonly SceneData kept = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        static SceneData active = new SceneData { loaded = true };
        static SceneData pending;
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
            if (active.name == name) return new Scene { data = active };
            if (pending != null && pending.name == name) return new Scene { data = pending };
            return new Scene();
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Request(buildOrder.FindIndex(s => s.Key == sceneName), "'" + sceneName + "'");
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
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            SceneData next = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            foreach (GameObject go in active.roots.ToList()) Player.DestroyNow(go);
            active.loaded = false;
            active = next;
            Time.LevelLoaded();
            Player.Build(buildOrder[next.buildIndex].Value);
            next.loaded = true;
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

        internal static IEnumerable<GameObject> AllRoots() { return active.roots.Concat(kept.roots).ToList(); }

        internal static void Clear()
        {
            active = new SceneData { loaded = true };
            kept.roots.Clear();
            pending = null;
            buildOrder.Clear();
        }
    }
}
