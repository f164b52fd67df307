// Stand-in for Resources.Load: reads from the Resources/ folder beside the program. A data table or other
// ScriptableObject is `path.json` (its "m_Script" names the class, the other members are its serialized fields);
// a prefab is `path.prefab.json` (see PrefabLoader); art (Sprite, AudioClip, Material, ...) is a blank placeholder
// named after the path; anything else that is missing is null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_Root;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        /// <summary>The folder the assets are read from (the Resources/ folder beside the program).</summary>
        public static string rootPath
        {
            get => s_Root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set { s_Root = value; ClearCache(); }
        }

        internal static void ClearCache() => s_Cache.Clear();

        static readonly Type[] s_Art =
        {
            typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Material), typeof(Mesh),
            typeof(AnimationClip), typeof(RuntimeAnimatorController), typeof(Shader),
        };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(rootPath, path);
            var type = systemTypeInstance ?? typeof(Object);
            if (s_Art.Any(a => a.IsAssignableFrom(type) && a != typeof(Object)))
                return Cached(path + "#" + type.Name, () => { var o = (Object)Serialization.New(type == typeof(Texture) ? typeof(Texture2D) : type); o.name = Path.GetFileName(path); return o; });
            if (File.Exists(file + ".prefab.json") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var go = (GameObject)Cached(path + ".prefab", () => PrefabLoader.LoadAsset(file + ".prefab.json"));
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (File.Exists(file + ".json"))
            {
                var o = Cached(path + ".json", () => LoadData(file + ".json", Path.GetFileName(path)));
                return type.IsInstanceOfType(o) ? o : null;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(rootPath, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json")
                .Select(f => Path.GetFileName(f)).Select(n => n.EndsWith(".prefab.json") ? n[..^12] : n[..^5])
                .Distinct().Select(n => Load<T>(path.TrimEnd('/') + "/" + n)).Where(o => o != null).ToArray();
        }


        static Object Cached(string key, Func<Object> make)
        {
            if (s_Cache.TryGetValue(key, out var o) && o) return o;
            return s_Cache[key] = make();
        }

        static Object LoadData(string file, string name)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            string script = (string)json["m_Script"] ?? throw new InvalidDataException($"{file}: no m_Script");
            var type = PrefabLoader.FindType(script) ?? throw new InvalidDataException($"{file}: no class {script}");
            json.Remove("m_Script");
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            JsonConvert.PopulateObject(json.ToString(), so, JsonUtility.Settings);
            Serialization.FillUnityDefaults(so);
            so.Loaded();
            return so;
        }
    }

}
