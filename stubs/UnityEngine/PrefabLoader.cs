// Stand-in for Unity's prefab and scene files: builds GameObject trees from `.prefab.json` files (see the README's
// "Data and prefab files"):
// { "name", "active", "tag", "layer", "components": [ { "type", "enabled", "fields": {...} } ], "children": [...] }.
// A field value is a JSON value for plain fields (enums by name), a path inside the prefab for a reference to one of
// its objects or components, "Resources:<path>" for another asset, an array for a list; a UnityEvent (Button.onClick)
// names "Component.Method" or "Component.Method(arg)" on the prefab's own object of that type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class PrefabLoader
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static readonly JsonSerializer s_Json = JsonSerializer.Create(JsonUtility.Settings);

        sealed class Context
        {
            public List<GameObject> roots = new List<GameObject>();
            public bool scene;
            public string file;
            public List<(Component c, JObject fields)> pending = new List<(Component, JObject)>();
        }

        public static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out var t)) return t;
                try { Assembly.Load("Assembly-CSharp"); } catch { }
                var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
                });
                var cands = all.Where(x => x.FullName == name || x.Name == name && !x.IsNested).ToList();
                t = cands.FirstOrDefault(x => x.FullName == name)
                    ?? cands.FirstOrDefault(x => x.Namespace == null)
                    ?? cands.FirstOrDefault(x => x.Namespace == "UnityEngine.UI")
                    ?? cands.FirstOrDefault(x => x.Namespace == "UnityEngine")
                    ?? cands.FirstOrDefault();
                return s_Types[name] = t;
            }
        }

        internal static GameObject LoadAsset(string file)
        {
            var ctx = new Context { file = file };
            var root = JObject.Parse(File.ReadAllText(file));
            Lifecycle.Suspend();
            try
            {
                var go = Build(root, null, ctx, asset: true);
                ctx.roots.Add(go);
                Finish(ctx);
                return go;
            }
            finally { Lifecycle.Resume(); }
        }

        /// <summary>Builds the root objects of a scene file (a JSON array of objects in the prefab format) into the
        /// active scene, then wakes them as Unity does when a scene opens. A root object marked "keep": true is kept
        /// across scene loads (DontDestroyOnLoad), as the engine scene keeps it.</summary>
        public static List<GameObject> BuildScene(string file)
        {
            var ctx = new Context { scene = true, file = file };
            var roots = JArray.Parse(File.ReadAllText(file));
            Lifecycle.Suspend();
            try
            {
                foreach (JObject r in roots)
                {
                    var go = Build(r, null, ctx, asset: false);
                    if ((bool?)r["keep"] == true) Object.DontDestroyOnLoad(go);
                    ctx.roots.Add(go);
                }
                Finish(ctx);
            }
            finally { Lifecycle.Resume(); }
            foreach (var go in ctx.roots) if (go.activeInHierarchy) Lifecycle.Activate(go);
            return ctx.roots;
        }

        static GameObject Build(JObject node, Transform parent, Context ctx, bool asset)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", true, null, asset && parent == null);
            if (parent != null || asset) go.m_Scene = null;
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            go.m_ActiveSelf = (bool?)node["active"] ?? true;
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            if (node["components"] is JArray comps)
                foreach (JObject cj in comps)
                {
                    string typeName = (string)cj["type"];
                    var type = FindType(typeName) ?? throw new InvalidDataException($"{ctx.file}: no component type {typeName}");
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type)) c = go.transform;
                    else { c = Lifecycle.Create(type); go.Attach(c); }
                    if (c is Behaviour b && cj["enabled"] != null) b.m_Enabled = (bool)cj["enabled"];
                    ctx.pending.Add((c, cj["fields"] as JObject));
                }
            if (node["children"] is JArray children)
                foreach (JObject ch in children) Build(ch, go.transform, ctx, asset);
            return go;
        }

        static void Finish(Context ctx)
        {
            foreach (var (c, fields) in ctx.pending)
            {
                foreach (var req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
                {
                    var t = req.m_Type0;
                    if (!t.IsAbstract && c.gameObject.GetComponent(t) == null && !typeof(Transform).IsAssignableFrom(t))
                    {
                        var extra = Lifecycle.Create(t); c.gameObject.Attach(extra);
                        Serialization.FillUnityDefaults(extra); Serialization.FillPlaceholders(extra);
                    }
                }
                if (fields == null) continue;
                foreach (var prop in fields.Properties()) SetMember(c, prop.Name, prop.Value, ctx);
            }
            foreach (var (c, _) in ctx.pending)
            {
                Serialization.FillUnityDefaults(c);
                Serialization.FillPlaceholders(c);
            }
        }

        static void SetMember(object target, string name, JToken value, Context ctx)
        {
            var type = target.GetType();
            var f = Serialization.FindField(type, name) ?? Serialization.FindField(type, "m_" + char.ToUpper(name[0]) + name.Substring(1));
            if (f != null)
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    var ev = f.GetValue(target) as UnityEventBase ?? (UnityEventBase)Serialization.New(f.FieldType);
                    AddListeners(ev, value, ctx, target as Component);
                    f.SetValue(target, ev);
                }
                else f.SetValue(target, Convert(value, f.FieldType, ctx));
                return;
            }
            var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, ctx)); return; }
            if (p != null && typeof(UnityEventBase).IsAssignableFrom(p.PropertyType)) { AddListeners((UnityEventBase)p.GetValue(target), value, ctx, target as Component); return; }
            throw new InvalidDataException($"{ctx.file}: {type.Name} has no field {name}");
        }

        static object Convert(JToken value, Type type, Context ctx)
        {
            if (value == null || value.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Resolve((string)value, type, ctx);
            if (type.IsArray)
            {
                var items = ((JArray)value).Select(v => Convert(v, type.GetElementType(), ctx)).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in (JArray)value) list.Add(Convert(v, type.GetGenericArguments()[0], ctx));
                return list;
            }
            if (value is JObject obj && !type.IsValueType && type != typeof(string) && type.IsSerializable)
            {
                var o = Serialization.New(type);
                foreach (var prop in obj.Properties()) SetMember(o, prop.Name, prop.Value, ctx);
                return o;
            }
            return value.ToObject(type, s_Json);
        }

        static Object Resolve(string path, Type type, Context ctx)
        {
            if (path.StartsWith("Resources:"))
            {
                var asset = Resources.Load(path.Substring(10), type);
                if (asset == null) throw new InvalidDataException($"{ctx.file}: no resource {path}");
                return asset;
            }
            var go = FindPath(path, ctx) ?? throw new InvalidDataException($"{ctx.file}: no object at path '{path}'");
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            return go.GetComponent(type) ?? throw new InvalidDataException($"{ctx.file}: '{path}' has no {type.Name}");
        }

        static GameObject FindPath(string path, Context ctx)
        {
            if (!ctx.scene)
            {
                var root = ctx.roots.Count > 0 ? ctx.roots[0] : ctx.pending[0].c.transform.root.gameObject;
                if (path == "" || path == ".") return root;
                var t = root.transform.Find(path);
                if (t == null && path.Split('/')[0] == root.name) t = path.Contains('/') ? root.transform.Find(path.Substring(path.IndexOf('/') + 1)) : root.transform;
                return t?.gameObject;
            }
            var parts = path.Split(new[] { '/' }, 2);
            var r = ctx.roots.FirstOrDefault(g => g.name == parts[0]);
            if (r == null) return null;
            return parts.Length == 1 ? r : r.transform.Find(parts[1])?.gameObject;
        }

        static void AddListeners(UnityEventBase ev, JToken value, Context ctx, Component owner)
        {
            var calls = value is JArray a ? a.Select(x => (string)x) : new[] { (string)value };
            foreach (var call in calls)
            {
                string spec = call, arg = null;
                int paren = call.IndexOf('(');
                if (paren > 0) { spec = call.Substring(0, paren); arg = call.Substring(paren + 1).TrimEnd(')'); }
                int dot = spec.LastIndexOf('.');
                string typeName = spec.Substring(0, dot), method = spec.Substring(dot + 1);
                var type = FindType(typeName) ?? throw new InvalidDataException($"{ctx.file}: no type {typeName}");
                var target = (owner ? owner.gameObject.GetComponentInParent(type) : null)
                    ?? ctx.roots.SelectMany(r => Walk(r.transform)).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
                    ?? ctx.pending.Select(p => p.c.gameObject.GetComponent(type)).FirstOrDefault(c => c != null)
                    ?? throw new InvalidDataException($"{ctx.file}: no {typeName} for the listener {call}");
                ev.AddPersistentListener(target, method, arg);
            }
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (var c in t.m_Children) foreach (var g in Walk(c)) yield return g;
        }
    }
}
