// Stand-in for Unity's serialization rules: which fields are serialized (public or [SerializeField]), the defaults
// Unity gives them, Instantiate's deep copy, blank placeholders for unassigned engine-typed fields of prefab- and
// scene-built components, and JsonUtility (Unity's field rules through Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.GetCustomAttribute<CompilerGeneratedAttribute>() != null) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            if (t.IsGenericType && !typeof(Events.UnityEventBase).IsAssignableFrom(t)) return false;
            return t.IsSerializable || t.Assembly == EngineAssembly && t.IsValueType;
        }

        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        internal static object New(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Unity never leaves a serialized list, array, string or serializable class null.</summary>
        internal static void FillUnityDefaults(object obj, int depth = 0)
        {
            if (obj == null || depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsPrimitive || ft.IsEnum) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft.IsValueType) continue;
                    v = New(ft);
                    f.SetValue(obj, v);
                }
                if (!ft.IsValueType && v is not string && v is not IList) FillUnityDefaults(v, depth + 1);
                else if (v is IList list && depth < 7)
                    foreach (var item in list) if (item != null && !(item is Object) && !(item is string) && !item.GetType().IsPrimitive && !item.GetType().IsValueType) FillUnityDefaults(item, depth + 1);
            }
        }

        /// <summary>Engine- and plugin-typed serialized fields left unassigned get a blank placeholder (missing art).</summary>
        internal static void FillPlaceholders(Component c)
        {
            foreach (var f in Fields(c.GetType()))
            {
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || ft.Assembly == c.GetType().Assembly && ft.Assembly != EngineAssembly) continue;
                if (IsGameType(ft)) continue;
                var v = f.GetValue(c) as Object;
                if (v) continue;
                var p = Placeholder(ft, f.Name);
                if (p != null) f.SetValue(c, p);
            }
        }

        static bool IsGameType(Type t) => t.Assembly != EngineAssembly && !t.Assembly.GetName().Name.StartsWith("Plugins");

        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
        {
            { typeof(Collider), typeof(BoxCollider) }, { typeof(Renderer), typeof(MeshRenderer) },
            { typeof(UI.Graphic), typeof(UI.Image) }, { typeof(UI.MaskableGraphic), typeof(UI.Image) },
            { typeof(UI.Selectable), typeof(UI.Button) }, { typeof(Behaviour), typeof(UI.Image) },
            { typeof(Component), typeof(Transform) }, { typeof(Texture), typeof(Texture2D) },
        };

        internal static Object Placeholder(Type t, string name)
        {
            if (s_Concrete.TryGetValue(t, out var concrete)) t = concrete;
            if (t.IsAbstract) return null;
            if (t == typeof(GameObject)) return new GameObject(name, true, null) { m_Scene = null };
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, true, null) { m_Scene = null };
                return typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
            }
            var o = (Object)New(t);
            o.name = name;
            return o;
        }

        // ---------------- deep copy (Instantiate) ----------------
        internal static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return null;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (!IsSerializableType(t)) return null;
            var clone = New(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serialization.CopyFields(so, copy, new Dictionary<object, object>(), 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Serialization.New(original.GetType());
                Serialization.CopyFields(original, copy, new Dictionary<object, object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Lifecycle.Suspend();
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map, parent == null ? SceneManager.ActiveSceneData : null);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) Serialization.CopyFields(sc, pair.Value, map, 0);
                clone.name = srcGo.name + "(Clone)";
                var t = clone.transform;
                if (parent != null)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                    clone.m_Scene = null;
                    if (worldSpace && pos == null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                }
                if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            }
            finally { Lifecycle.Resume(); }
            if (!clone.IsAsset && clone.activeInHierarchy && !Lifecycle.Suspended) Lifecycle.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, SceneData scene)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, scene) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            if (scene == null) go.m_Scene = null;
            CopyTransform(src.transform, go.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = Lifecycle.Create(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneTree(child.m_GameObject, map, null);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static void CopyTransform(Transform src, Transform dst)
        {
            dst.m_LocalPosition = src.m_LocalPosition; dst.m_LocalRotation = src.m_LocalRotation; dst.m_LocalScale = src.m_LocalScale;
            if (src is RectTransform rs && dst is RectTransform rd)
            {
                rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.sizeDelta = rs.sizeDelta; rd.pivot = rs.pivot;
            }
        }
    }

    public static class JsonUtility
    {
        internal sealed class UnityContractResolver : DefaultContractResolver
        {
            public static readonly UnityContractResolver Instance = new UnityContractResolver();
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Serialization.Fields(objectType).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true; p.Writable = true;
                return p;
            }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = UnityContractResolver.Instance,
            Converters = { new StringEnumConverter { AllowIntegerValues = true } },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        static readonly JsonSerializerSettings s_Write = new JsonSerializerSettings
        {
            ContractResolver = UnityContractResolver.Instance,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Write);
    }
}
