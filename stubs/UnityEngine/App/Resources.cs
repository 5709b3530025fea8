// Stand-in for the Unity engine: Resources (files under Application.dataPath/Resources), ResourceRequest, TextAsset, AssetBundle and its requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        byte[] data = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

        public byte[] bytes => data;

        // Decodes as UTF-8 unless a byte order mark says otherwise; the mark itself is dropped.
        public string text {
            get {
                using var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
                return reader.ReadToEnd();
            }
        }

        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    public static class Resources {
        // Index of Resources/: path without extension (case-insensitive, '/' separated) -> file.
        // "<path>.prefab.json" is a prefab; "<path>.controller.json" an animator controller (AnimatorControllerLoader);
        // .txt/.bytes/.json/.xml/.csv are TextAssets; an empty "<path>.mat" is a material and "<path>.png" a texture
        // (what an untyped Load of a material or texture needs, where a placeholder cannot be made); other files are ignored.
        static Dictionary<string, string> index;
        // Loaded assets by path; placeholders by "path|type".
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly object sync = new object();
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance) {
            lock (sync) {
                string key = Normalize(path);
                Object found = Match(LoadFile(key), systemTypeInstance);
                if ((object)found != null || !IsArtType(systemTypeInstance))
                    return found;
                // A missing asset of a concrete art type gives a cached new object named after the
                // path, where Unity gives null; only generic, GameObject, component and TextAsset
                // requests give null here.
                string placeholderKey = key + "|" + systemTypeInstance.FullName;
                if (cache.TryGetValue(placeholderKey, out Object placeholder) && placeholder)
                    return placeholder;
                placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
                placeholder.name = key.Substring(key.LastIndexOf('/') + 1);
                cache[placeholderKey] = placeholder;
                return placeholder;
            }
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        // Every resource at or under the folder (recursive), in path order; only files, no placeholders.
        public static Object[] LoadAll(string path, Type systemTypeInstance) {
            lock (sync) {
                string folder = Normalize(path);
                var result = new List<Object>();
                var keys = Index().Keys
                    .Where(k => folder.Length == 0 || k.Equals(folder, StringComparison.OrdinalIgnoreCase)
                        || k.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(k => k, StringComparer.OrdinalIgnoreCase).ToList();
                foreach (string k in keys) {
                    Object found = Match(LoadFile(k), systemTypeInstance);
                    if ((object)found != null)
                        result.Add(found);
                }
                return result.ToArray();
            }
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        // Loads at once; the request reports done at the start of the next frame.
        public static ResourceRequest LoadAsync(string path, Type type) {
            var request = new ResourceRequest { asset = Load(path, type) };
            PendingOperations.CompleteNextFrame(request);
            return request;
        }

        /// <summary>
        /// The operation is done before it returns and nothing is unloaded, while Unity frees
        /// unused assets and finishes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        /// <summary>
        /// Does nothing, whereas Unity unloads the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void Reset() {
            lock (sync) {
                index = null;
                cache.Clear();
            }
            PendingOperations.Clear();
        }

        // Called by the prefab loader once the tree exists, so that self references resolve to it.
        internal static void Remember(string key, Object asset) {
            cache[key] = asset;
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim().Trim('/');

        static Dictionary<string, string> Index() {
            if (index != null)
                return index;
            index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string root = Application.dataPath + "/Resources";
            if (!Directory.Exists(root))
                return index;
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)) {
                string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                if (rel.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase)) {
                    index[rel.Substring(0, rel.Length - ".prefab.json".Length)] = file;
                    continue;
                }
                if (rel.EndsWith(".controller.json", StringComparison.OrdinalIgnoreCase)) {
                    index[rel.Substring(0, rel.Length - ".controller.json".Length)] = file;
                    continue;
                }
                string ext = Path.GetExtension(rel).ToLowerInvariant();
                string key = rel.Substring(0, rel.Length - ext.Length);
                if ((textExtensions.Contains(ext) || ext == ".mat" || ext == ".png") && !index.ContainsKey(key))
                    index[key] = file;
            }
            return index;
        }

        static Object LoadFile(string key) {
            if (cache.TryGetValue(key, out Object asset) && asset)
                return asset;
            if (!Index().TryGetValue(key, out string file))
                return null;
            string name = key.Substring(key.LastIndexOf('/') + 1);
            if (file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase))
                return PrefabLoader.Load(file, root => Remember(key, root));
            if (file.EndsWith(".controller.json", StringComparison.OrdinalIgnoreCase))
                asset = AnimatorControllerLoader.Load(name, file);
            else if (file.EndsWith(".mat", StringComparison.OrdinalIgnoreCase))
                asset = new Material { name = name };
            else if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) {
                Texture2D texture = new Texture2D(1, 1) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                asset = texture;
            }
            else
                asset = new TextAsset(name, File.ReadAllBytes(file));
            cache[key] = asset;
            return asset;
        }

        // The asset if it is of the requested type; for a component type, that component of a prefab's root.
        static Object Match(Object asset, Type type) {
            if ((object)asset == null)
                return null;
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) {
                Component c = go.GetComponent(type);
                return c ? c : null;
            }
            return null;
        }

        static bool IsArtType(Type type) {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
                && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                && !typeof(TextAsset).IsAssignableFrom(type);
        }
    }

    // Asynchronous operations that finish at the start of a coming frame (run from Input.NextFrame).
    internal static class PendingOperations {
        // Each step returns true once done; unfinished steps are tried again the next frame.
        static List<Func<bool>> steps = new List<Func<bool>>();

        internal static void Add(Func<bool> step) {
            lock (steps) steps.Add(step);
        }

        internal static void CompleteNextFrame(AsyncOperation operation) {
            Add(() => { operation.Complete(); return true; });
        }

        internal static void Run() {
            List<Func<bool>> now;
            lock (steps) {
                now = steps;
                steps = new List<Func<bool>>();
            }
            foreach (Func<bool> step in now) {
                bool done = true;
                try {
                    done = step();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
                if (!done)
                    Add(step);
            }
        }

        internal static void Clear() {
            lock (steps) steps.Clear();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation {
        public Object asset => null;
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    // The game's flags keep bundles off: a bundle here holds nothing.
    public class AssetBundle : Object {
        /// <summary>
        /// Makes a bundle for any path without reading a file, whereas Unity gives null when the
        /// file is missing or is not a bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            PendingOperations.CompleteNextFrame(request);
            return request;
        }

        public Object LoadAsset(string name) => null;
        public Object LoadAsset(string name, Type type) => null;
        public T LoadAsset<T>(string name) where T : Object => null;
        public string[] GetAllAssetNames() => new string[0];
        public Object[] LoadAllAssets() => new Object[0];
        public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));

        public AssetBundleRequest LoadAllAssetsAsync(Type type) {
            var request = new AssetBundleRequest();
            PendingOperations.CompleteNextFrame(request);
            return request;
        }

        /// <summary>
        /// Does nothing; Unity unloads the bundle and, when the flag is true, the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
