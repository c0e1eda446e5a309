// Part of the stand-in for the Unity engine: Resources, the assets loaded by path (prefabs registered through
// EngineHost.RegisterPrefab, text files under EngineHost.ResourcesPath), and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A text file asset.
    /// </summary>
    public sealed class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string name, string content)
        {
            this.name = name;
            this.content = content;
        }

        public string text { get { return content; } }
    }

    /// <summary>
    /// Loads assets by their path without extension, e.g. "Prefabs/Field" or "Levels/StandardLevels".
    /// </summary>
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, GameObject>> prefabs = new List<KeyValuePair<string, GameObject>>();
        private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The asset at path as T (a prefab, one of its components, or a text file), else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// Every prefab registered in the folder (or below it) as T, in registration order; for a component type,
        /// that component of each prefab that has one.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Normalize(path);
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, GameObject> prefab in prefabs)
            {
                if (folder.Length == 0 || string.Equals(prefab.Key, folder, StringComparison.OrdinalIgnoreCase)
                    || prefab.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                {
                    T asset = As(prefab.Value, typeof(T)) as T;
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        internal static void Register(string path, GameObject prefab)
        {
            path = Normalize(path);
            int index = prefabs.FindIndex(p => string.Equals(p.Key, path, StringComparison.OrdinalIgnoreCase));
            KeyValuePair<string, GameObject> entry = new KeyValuePair<string, GameObject>(path, prefab);
            if (index >= 0)
            {
                prefabs[index] = entry;
            }
            else
            {
                prefabs.Add(entry);
            }
        }

        internal static void Reset()
        {
            prefabs.Clear();
            texts.Clear();
        }

        private static Object Load(string path, Type type)
        {
            path = Normalize(path);
            foreach (KeyValuePair<string, GameObject> prefab in prefabs)
            {
                if (string.Equals(prefab.Key, path, StringComparison.OrdinalIgnoreCase))
                {
                    Object asset = As(prefab.Value, type);
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return LoadText(path);
            }
            return null;
        }

        private static Object As(GameObject prefab, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return prefab;
            }
            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        /// <summary>
        /// The file at path with any extension under EngineHost.ResourcesPath.
        /// </summary>
        private static TextAsset LoadText(string path)
        {
            TextAsset asset;
            if (texts.TryGetValue(path, out asset))
            {
                return asset;
            }
            string full = Path.Combine(EngineHost.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            string folder = Path.GetDirectoryName(full);
            string fileName = Path.GetFileName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase))
                {
                    asset = new TextAsset(fileName, File.ReadAllText(file, Encoding.UTF8));
                    texts[path] = asset;
                    return asset;
                }
            }
            return null;
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }
    }
}
