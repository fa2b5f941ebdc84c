// Stand-in for UnityEngine.Resources, Sprite, AudioClip and TextAsset: text files come from AppContext.BaseDirectory/Resources,
// objects the host registered by path are handed out as they are, anything else is a blank placeholder named by its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

        public static void Register(string path, Object obj) => s_registered[path] = obj;

        public static T Load<T>(string path) where T : Object
        {
            if (s_registered.TryGetValue(path, out var reg) && reg is T t) return t;
            if (s_loaded.TryGetValue((path, typeof(T)), out var old) && old) return (T)old;
            Object obj;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string file = Directory.Exists(Path.GetDirectoryName(full))
                ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"))
                : null;
            // A path with no matching file still yields an object here (empty text or a blank
            // placeholder), whereas Unity's Resources.Load returns null.
            if (typeof(T) == typeof(TextAsset)) obj = new TextAsset(file != null ? File.ReadAllText(file) : "");
            else if (typeof(T) == typeof(GameObject)) obj = GameObject.CreateAsset(path);
            else obj = (Object)Activator.CreateInstance(typeof(T));
            obj.name = path;
            s_loaded[(path, typeof(T))] = obj;
            return (T)obj;
        }
    }
}
