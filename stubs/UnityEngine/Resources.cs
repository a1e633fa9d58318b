// Stand-in for UnityEngine.Resources and its asset types Sprite, AudioClip, TextAsset (Unity is not
// on this machine). Assets are read from the Resources folder beside the running build:
// .prefab (JSON tree, see PrefabReader) -> GameObject, .png -> Sprite, .wav -> AudioClip,
// .json/.txt -> TextAsset. A missing asset gives null; the same path gives the same object.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public float pixelsPerUnit = 100f;
        internal Sprite(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public float length;
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] exts = { ".prefab", ".png", ".wav", ".json", ".txt" };

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            foreach (string ext in exts)
            {
                if (!Wanted(ext, type)) continue;
                string file = Path.Combine(Folder, path + ext);
                if (!File.Exists(file)) continue;
                Object asset = LoadFile(file);
                if (asset == null) continue;
                if (typeof(Component).IsAssignableFrom(type))
                    return asset is GameObject go ? go.GetComponent(type) : null;
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] LoadAll(string path, Type type)
        {
            var result = new List<Object>();
            string dir = Path.Combine(Folder, path);
            if (Directory.Exists(dir))
            {
                var files = new List<string>(Directory.GetFiles(dir));
                files.Sort((a, b) => string.CompareOrdinal(Path.GetFileName(a), Path.GetFileName(b)));
                foreach (string f in files)
                {
                    if (Array.IndexOf(exts, Path.GetExtension(f)) < 0 || !Wanted(Path.GetExtension(f), type)) continue;
                    Object o = LoadFile(f);
                    if (typeof(Component).IsAssignableFrom(type) && o is GameObject go) o = go.GetComponent(type);
                    if (o != null && type.IsInstanceOfType(o)) result.Add(o);
                }
            }
            else
            {
                Object one = Load(path, type);
                if (one != null) result.Add(one);
            }
            return result.ToArray();
        }

        static bool Wanted(string ext, Type type)
        {
            if (type == typeof(Object)) return true;
            switch (ext)
            {
                case ".prefab": return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
                case ".png": return type == typeof(Sprite);
                case ".wav": return type == typeof(AudioClip);
                default: return typeof(TextAsset).IsAssignableFrom(type);
            }
        }

        static Object LoadFile(string file)
        {
            string key = Path.GetFullPath(file);
            lock (cache)
            {
                if (cache.TryGetValue(key, out Object o)) return o;
                string name = Path.GetFileNameWithoutExtension(file);
                try
                {
                    switch (Path.GetExtension(file))
                    {
                        case ".prefab": o = PrefabReader.Read(File.ReadAllText(file), name); break;
                        // The image is never read: the Sprite carries only its name, unlike Unity,
                        // which imports the pixels and size.
                        case ".png": o = new Sprite(name); break;
                        case ".wav": o = new AudioClip(name, WavLength(file)); break;
                        default: o = new TextAsset(File.ReadAllText(file)) { name = name }; break;
                    }
                }
                catch (Exception e) { Debug.LogError("Resources: cannot read " + file + ": " + e.Message); o = null; }
                // A file that failed to read is cached as null, so it is not tried again until the
                // process restarts.
                cache[key] = o;
                return o;
            }
        }

        /// <summary>
        /// Only the length is taken, as the data chunk's size divided by the header's byte rate:
        /// 88200 bytes at 44100 bytes per second gives 2 seconds. A file under 44 bytes, or one
        /// with no data chunk, gives 0.
        /// </summary>
        static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 44) return 0f;
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                i += 8 + Math.Max(size, 0) + (size & 1);
            }
            return 0f;
        }
    }
}
