// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent
// (inspector) listeners that prefabs set: a method on a component, with at most one constant argument.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public string m_Argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();

        internal void AddPersistentListener(Object target, string method, string arg)
            => m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = method, m_Argument = arg });
        public void RemoveAllListeners() => (m_Runtime ??= new List<Delegate>()).Clear();

        protected void AddDelegate(Delegate d) { if (d != null) (m_Runtime ??= new List<Delegate>()).Add(d); }
        protected void RemoveDelegate(Delegate d) => (m_Runtime ??= new List<Delegate>()).Remove(d);

        // Runs the listeners that were there when the invoke began (not one that a listener adds meanwhile)
        protected void InvokeAll(object[] args)
        {
            var calls = m_PersistentCalls.ToArray();
            var runtime = (m_Runtime ??= new List<Delegate>()).ToArray();
            foreach (var call in calls) InvokePersistent(call, args);
            foreach (var d in runtime)
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            if (!call.m_Target) return;
            var type = call.m_Target.GetType();
            var methods = new List<MethodInfo>();
            for (var t = type; t != null; t = t.BaseType)
                methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == call.m_MethodName));
            object[] callArgs;
            MethodInfo method;
            if (!string.IsNullOrEmpty(call.m_Argument))
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
                if (method == null) { Debug.LogError($"No method {type.Name}.{call.m_MethodName}(arg)"); return; }
                var pt = method.GetParameters()[0].ParameterType;
                string a = call.m_Argument.Trim().Trim('"');
                callArgs = new[] { pt.IsEnum ? Enum.Parse(pt, a) : Convert.ChangeType(a, pt, System.Globalization.CultureInfo.InvariantCulture) };
            }
            else
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (method == null) { Debug.LogError($"No method {type.Name}.{call.m_MethodName}"); return; }
                callArgs = method.GetParameters().Length == 0 ? null : args;
            }
            try
            {
                var r = method.Invoke(call.m_Target, callArgs);
                if (r is System.Collections.IEnumerator e && call.m_Target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }
}
