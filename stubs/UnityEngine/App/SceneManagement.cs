// Stand-in for the Unity engine: SceneManagement (Scene, SceneManager, LoadSceneMode); scenes are built in code by
// builders the host registers with EngineHost.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene> {
        internal int id; // 1-based index into SceneManager's records; 0 = not a scene

        internal Scene(int id) { this.id = id; }

        public string name => SceneManager.Record(id)?.name;
        public bool isLoaded => SceneManager.Record(id)?.loaded ?? false;
        public int buildIndex => SceneManager.Record(id)?.buildIndex ?? -1;
        public int rootCount => GetRootGameObjects().Length;

        public bool IsValid() => SceneManager.Record(id) != null;

        public GameObject[] GetRootGameObjects() {
            SceneManager.SceneRecord record = SceneManager.Record(id);
            // A scene that is not loaded gives an empty array here, while Unity throws an
            // ArgumentException.
            if (record == null || !record.loaded)
                return new GameObject[0];
            return record.roots.Where(go => go != null && go.transform.parent == null).ToArray();
        }

        public bool Equals(Scene other) => id == other.id;
        public override bool Equals(object obj) => obj is Scene other && Equals(other);
        public override int GetHashCode() => id;
        public static bool operator ==(Scene a, Scene b) => a.id == b.id;
        public static bool operator !=(Scene a, Scene b) => a.id != b.id;
    }

    public static class SceneManager {
        internal class SceneRecord {
            public string name;
            public int buildIndex;
            public bool loaded;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        // Builders registered by the host; a scene's build index is its registration order.
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        static readonly List<SceneRecord> records = new List<SceneRecord>();
        static int active;

        // Raised once a scene's objects are built.
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => records.Count(r => r.loaded);
        public static int sceneCountInBuildSettings => builders.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static bool SetActiveScene(Scene scene) {
            if (!scene.isLoaded)
                return false;
            active = scene.id;
            return true;
        }

        public static Scene GetSceneByName(string name) {
            for (int i = records.Count - 1; i >= 0; i--)
                if (records[i].loaded && string.Equals(records[i].name, name, StringComparison.OrdinalIgnoreCase))
                    return new Scene(i + 1);
            return default;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            // The scene is built and the old roots are destroyed before this returns, whereas
            // Unity finishes a LoadScene only in the next frame.
            Load(IndexOf(sceneName, true), mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) {
            Load(IndexOf(sceneBuildIndex, true), mode);
        }

        // The scene is built at the start of the next frame (once allowSceneActivation is true), then the operation is done.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            return LoadAsync(IndexOf(sceneName, true), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) {
            return LoadAsync(IndexOf(sceneBuildIndex, true), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) {
            int i = records.FindLastIndex(r => r.loaded && r.buildIndex == sceneBuildIndex);
            return UnloadSceneAsync(new Scene(i + 1));
        }

        // The scene's root objects are destroyed at the end of this frame; the operation is done the next frame.
        // Like Unity, gives null for a scene that is not loaded.
        public static AsyncOperation UnloadSceneAsync(Scene scene) {
            SceneRecord record = Record(scene.id);
            if (record == null || !record.loaded)
                return null;
            record.loaded = false;
            foreach (GameObject go in record.roots)
                if (go != null && go.transform.parent == null && !go.dontDestroyOnLoad)
                    Object.Destroy(go);
            if (active == scene.id)
                active = records.FindIndex(r => r.loaded) + 1;
            var operation = new AsyncOperation();
            PendingOperations.CompleteNextFrame(operation);
            return operation;
        }

        internal static SceneRecord Record(int id) => id > 0 && id <= records.Count ? records[id - 1] : null;

        internal static void Register(string name, Action build) {
            int i = builders.FindIndex(b => b.name == name);
            if (i >= 0)
                builders[i] = (name, build);
            else
                builders.Add((name, build));
        }

        // The scene the host starts in, before any LoadScene.
        internal static void Reset() {
            records.Clear();
            records.Add(new SceneRecord { name = "Untitled", buildIndex = -1, loaded = true });
            active = 1;
        }

        static int IndexOf(string name, bool logError) {
            int i = builders.FindIndex(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && logError)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }

        static int IndexOf(int buildIndex, bool logError) {
            if (buildIndex >= 0 && buildIndex < builders.Count)
                return buildIndex;
            if (logError)
                Debug.LogError("Cannot load scene: Invalid scene with build index " + buildIndex);
            return -1;
        }

        static AsyncOperation LoadAsync(int index, LoadSceneMode mode) {
            if (index < 0)
                return null;
            var operation = new AsyncOperation();
            PendingOperations.Add(() => {
                if (!operation.allowSceneActivation) {
                    operation.progress = 0.9f;
                    return false;
                }
                Load(index, mode);
                operation.Complete();
                return true;
            });
            return operation;
        }

        static void Load(int index, LoadSceneMode mode) {
            if (index < 0)
                return;
            if (mode == LoadSceneMode.Single) {
                foreach (GameObject go in SceneRoots())
                    if (!go.dontDestroyOnLoad)
                        Object.DestroyImmediate(go);
                foreach (SceneRecord r in records)
                    r.loaded = false;
            }
            var record = new SceneRecord { name = builders[index].name, buildIndex = index, loaded = true };
            records.Add(record);
            if (mode == LoadSceneMode.Single || Record(active) == null || !Record(active).loaded)
                active = records.Count;
            var before = new HashSet<GameObject>(SceneRoots());
            try {
                builders[index].build();
            } catch (Exception e) {
                Debug.LogException(e);
            }
            foreach (GameObject go in SceneRoots())
                if (!before.Contains(go))
                    record.roots.Add(go);
            sceneLoaded?.Invoke(new Scene(records.Count), mode);
        }

        // Root objects of the running scene, inactive ones included (CORE's list of scene objects).
        static List<GameObject> SceneRoots() {
            var roots = new List<GameObject>();
            foreach (GameObject go in CoreRuntime.sceneObjects.ToArray())
                if (go && go.inScene && go.transform.parent == null)
                    roots.Add(go);
            return roots;
        }
    }
}
