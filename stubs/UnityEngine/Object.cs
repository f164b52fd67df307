// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: Unity's null, the hierarchy,
// components, Instantiate (deep copy with references inside the copy remapped), Destroy at the end of the frame, and
// the MonoBehaviour messages called by name as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal int m_InstanceId = s_NextId++;
        [NonSerialized] string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        internal bool IsAlive => !m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && m_Destroyed;
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => $"{name} ({GetType().Name})";

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyComponentNow();
            else obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            go.transform.root.gameObject.m_Scene = SceneManager.DontDestroyScene;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false).ToArray();
        internal static IEnumerable<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (!go || !go.InScene || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (c && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal SceneData m_Scene;   // for root objects: the scene they belong to (null: an asset or placeholder)
        [NonSerialized] internal bool m_IsAsset;       // prefab asset: no messages are sent to its scripts
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, SceneData scene = null, bool asset = false)
        {
            base.name = name;
            m_IsAsset = asset;
            m_Scene = asset ? null : scene ?? SceneManager.ActiveSceneData;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public Scene scene => new Scene(transform.root.gameObject.m_Scene);
        internal bool IsAsset => transform.root.gameObject.m_IsAsset;
        internal bool InScene => transform.root.gameObject.m_Scene != null && !IsAsset;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive || IsAsset) return;
            if (nowActive) Lifecycle.Activate(this);
            else Lifecycle.Deactivate(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => Walk(transform, includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Walk(transform, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => Walk(transform, includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentInParent<T>();
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.m_Parent) list.AddRange(t.m_GameObject.GetComponents<T>());
            return list.ToArray();
        }
        static IEnumerable<GameObject> Walk(Transform t, bool includeInactive)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) yield break;
            yield return t.m_GameObject;
            foreach (var child in t.m_Children.ToArray())
                foreach (var g in Walk(child, includeInactive)) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                var old = m_Transform;
                var rt = new RectTransform { m_GameObject = this };
                rt.CopyFrom(old);
                m_Components[m_Components.IndexOf(old)] = rt;
                m_Transform = rt;
                return rt;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            var c = Lifecycle.Create(type);
            Attach(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
            Serialization.FillUnityDefaults(c);
            if (!Lifecycle.Suspended && !IsAsset && activeInHierarchy) Lifecycle.Awaken(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Lifecycle.Register(mb);
        }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (var go in s_All.ToArray())
            {
                if (!go || !go.InScene || go.transform.m_Parent != null || !go.m_ActiveSelf) continue;
                if (parts.Length == 1 && !name.StartsWith("/"))
                {
                    var hit = Walk(go.transform, false).FirstOrDefault(g => g.name == name);
                    if (hit) return hit;
                }
                else if (go.name == parts[0])
                {
                    var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => s_All.FirstOrDefault(g => g && g.InScene && g.activeInHierarchy && g.tag == tag);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in m_Components.OfType<MonoBehaviour>().ToArray())
                Lifecycle.CallByName(c, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Walk(transform, false).ToArray()) g.SendMessage(methodName, value, options);
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            bool active = activeInHierarchy && !IsAsset;
            foreach (var child in transform.m_Children.ToArray()) child.m_GameObject.DestroyNowAsChild(active);
            DestroyOwn(active);
            transform.m_Parent?.m_Children.Remove(transform);
            transform.m_Parent = null;
        }
        void DestroyNowAsChild(bool parentActive)
        {
            if (m_Destroyed) return;
            bool active = parentActive && m_ActiveSelf;
            foreach (var child in transform.m_Children.ToArray()) child.m_GameObject.DestroyNowAsChild(active);
            DestroyOwn(active);
        }
        void DestroyOwn(bool active)
        {
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb) Lifecycle.Destroyed(mb, active);
            foreach (var c in m_Components) c.m_Destroyed = true;
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public bool CompareTag(string t) => m_GameObject.tag == t;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_GameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, value, options);

        internal virtual void DestroyComponentNow()
        {
            if (m_Destroyed) return;
            if (this is Transform) { m_GameObject.DestroyNow(); return; }
            if (this is MonoBehaviour mb) Lifecycle.Destroyed(mb, m_GameObject.activeInHierarchy && !m_GameObject.IsAsset);
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_OnEnableCalled, m_Registered;
        [NonSerialized] internal Dictionary<string, Delegate> m_Messages;


        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invoker.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);
    }

    /// <summary>Sends the MonoBehaviour messages (Awake, OnEnable, Start, Update, ...) as Unity does.</summary>
    internal static class Lifecycle
    {
        static int s_Suspended;
        internal static bool Suspended => s_Suspended > 0;
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> s_MethodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Suspend() => s_Suspended++;
        internal static void Resume() => s_Suspended--;

        internal static Component Create(Type type)
        {
            if (type.IsAbstract) throw new ArgumentException($"Can't add abstract component {type.Name}");
            return (Component)Activator.CreateInstance(type, true);
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            s_Behaviours.Add(mb);
        }

        internal static MethodInfo FindMessage(Type type, string name, params Type[] args)
        {
            var key = (type, name + args.Length);
            if (s_MethodCache.TryGetValue(key, out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) break;
            }
            s_MethodCache[key] = m;
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .Where(x => x.Name == name).ToList();
                var m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method (no arguments) if the script has it; exceptions are logged as Unity does.</summary>
        internal static object Send(MonoBehaviour mb, string name)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                if (m.ReturnType == typeof(void))
                {
                    mb.m_Messages ??= new Dictionary<string, Delegate>();
                    if (!mb.m_Messages.TryGetValue(name, out var d))
                        mb.m_Messages[name] = d = m.CreateDelegate(typeof(Action), mb);
                    ((Action)d)();
                    return null;
                }
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendWithArg(MonoBehaviour mb, string name, object arg, Type argType)
        {
            var m = FindMessage(mb.GetType(), name, argType);
            if (m == null) return;
            try { m.Invoke(mb, new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void CallByName(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (r is IEnumerator e) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            Send(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        /// <summary>The object became active in the hierarchy: Awake (first time) and OnEnable down the tree.</summary>
        internal static void Activate(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            Collect(go.transform, list);
            foreach (var mb in list)
            {
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                if (!mb.m_Awoken) { Awaken(mb); continue; }
                if (mb.m_Enabled && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; Send(mb, "OnEnable"); }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            CollectAll(go.transform, list);
            foreach (var mb in list)
            {
                if (mb.m_Destroyed) continue;
                Coroutines.StopAll(mb);
                if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
            }
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.m_GameObject.m_ActiveSelf) return;
            list.AddRange(t.m_GameObject.m_Components.OfType<MonoBehaviour>());
            foreach (var c in t.m_Children.ToArray()) Collect(c, list);
        }
        static void CollectAll(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.m_GameObject.m_Components.OfType<MonoBehaviour>());
            foreach (var c in t.m_Children.ToArray()) CollectAll(c, list);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_GameObject == null || mb.m_GameObject.IsAsset || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; Send(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
        }

        internal static void Destroyed(MonoBehaviour mb, bool active)
        {
            if (mb.m_Destroyed) return;
            Coroutines.StopAll(mb);
            Invoker.Cancel(mb, null);
            if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
            if (mb.m_Awoken) Send(mb, "OnDestroy");
            mb.m_Destroyed = true;
            s_Behaviours.Remove(mb);
        }

        internal static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_OnEnableCalled;

        internal static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !Runs(mb)) continue;
                mb.m_Started = true;
                var r = Send(mb, "Start");
                if (r is IEnumerator e && !mb.m_Destroyed) Coroutines.Start(mb, e, null);
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && Runs(mb)) Send(mb, name);
        }

        internal static void Broadcast(string name, object arg, Type argType)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && (mb.m_GameObject?.activeInHierarchy ?? false))
                {
                    if (argType == null) Send(mb, name); else SendWithArg(mb, name, arg, argType);
                }
        }
    }
}
