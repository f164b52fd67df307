// Stand-in for Unity's player loop: fixed steps of simulated time (no sleeping), Time.*, coroutines and their yield
// instructions, Invoke/InvokeRepeating, Destroy at the end of the frame, and a main-thread TaskScheduler so that
// Task continuations made during a frame come back on the loop.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The frame loop that the Player (and the tests) run: each Step is one frame of simulated time.</summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;
        internal static float s_LevelLoadTime;
        static readonly LoopScheduler s_Scheduler = new LoopScheduler();
        static readonly List<(Object obj, float at)> s_Destroy = new List<(Object, float)>();
        static int s_LoopThread = -1;

        /// <summary>Raised after the scripts' Update and coroutines (plugins such as DOTween run here).</summary>
        public static event Action OnUpdate;
        /// <summary>Raised after LateUpdate.</summary>
        public static event Action OnLateUpdate;

        public static TaskScheduler Scheduler => s_Scheduler;

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            s_LoopThread = Thread.CurrentThread.ManagedThreadId;
            var prev = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(s_Scheduler.Context);
            try
            {
                var t = new Task(Frame);
                t.RunSynchronously(s_Scheduler);
                if (t.IsFaulted) Debug.LogException(t.Exception.InnerException);
            }
            finally { SynchronizationContext.SetSynchronizationContext(prev); }
        }

        /// <summary>Runs frames until that much simulated (unscaled) time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.s_Quit; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or the time runs out; true if it holds.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = Mathf.RoundToInt(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;

            SceneManager.ProcessPending();
            Lifecycle.RunStarts();
            Lifecycle.RunMessage("FixedUpdate");
            Coroutines.Resume(Coroutines.Phase.FixedUpdate);
            Lifecycle.RunMessage("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            Invoker.Run();
            s_Scheduler.Pump();
            Safe(OnUpdate);
            Lifecycle.RunMessage("LateUpdate");
            Safe(OnLateUpdate);
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            s_Scheduler.Pump();
            ProcessDestroy();
        }

        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
            {
                try { h(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroy.Add((obj, Time.time + delay));
        }

        static void ProcessDestroy()
        {
            var due = s_Destroy.Where(d => d.at <= Time.time).ToList();
            s_Destroy.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
        }

        internal static bool OnLoopThread => Thread.CurrentThread.ManagedThreadId == s_LoopThread;

        /// <summary>Clears the whole engine state (every object, scene, timer and setting): a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray()) go.DestroyNow();
            GameObject.s_All.Clear();
            Lifecycle.s_Behaviours.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            s_Destroy.Clear();
            s_Scheduler.Clear();
            Time.timeScale = 1f; Time.time = 0; Time.unscaledTime = 0; Time.frameCount = 0; s_LevelLoadTime = 0;
            SceneManager.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reset();
            Application.s_Quit = false;
            Application.ResetEvents();
            Debug.Reset();
            Random.InitState(System.Random.Shared.Next());
            ResetHooks?.Invoke();
        }

        /// <summary>Plugins clear their own static state here when the engine is reset.</summary>
        public static event Action ResetHooks;

        sealed class LoopScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> m_Queue = new ConcurrentQueue<Task>();
            public readonly LoopContext Context;
            public LoopScheduler() { Context = new LoopContext(this); }
            protected override void QueueTask(Task task) => m_Queue.Enqueue(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
                => OnLoopThread && !taskWasPreviouslyQueued && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => m_Queue.ToArray();
            public void Pump()
            {
                int n = m_Queue.Count;
                for (int i = 0; i < n && m_Queue.TryDequeue(out var t); i++) TryExecuteTask(t);
            }
            public void Clear() { while (m_Queue.TryDequeue(out _)) { } }
            public void Post(SendOrPostCallback d, object state) => Task.Factory.StartNew(() => d(state), CancellationToken.None, TaskCreationOptions.None, this);
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly LoopScheduler m_Scheduler;
            public LoopContext(LoopScheduler s) { m_Scheduler = s; }
            public override void Post(SendOrPostCallback d, object state) => m_Scheduler.Post(d, state);
            public override void Send(SendOrPostCallback d, object state) { if (OnLoopThread) d(state); else m_Scheduler.Post(d, state); }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;          // what the coroutine waits on
        internal float m_WaitUntil;      // for WaitForSeconds
        internal int m_WaitFrame;        // a wait begun in this frame ends in a later one
        internal Coroutines.Phase m_Phase;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_IsDone = true; m_Progress = 1f; completed?.Invoke(this); }
    }

    internal static class Coroutines
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() => s_Running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine until it yields something to wait on, or ends.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return; // stopped from inside
                if (!more) { co.m_Stack.Pop(); continue; }
                var y = top.Current;
                switch (y)
                {
                    case null: Wait(co, null, Phase.Update); return;
                    case WaitForSeconds w: co.m_WaitUntil = Time.time + w.m_Seconds; Wait(co, w, Phase.Update); return;
                    case WaitForEndOfFrame _: Wait(co, y, Phase.EndOfFrame); return;
                    case WaitForFixedUpdate _: Wait(co, y, Phase.FixedUpdate); return;
                    case Coroutine other: Wait(co, other, Phase.Update); return;
                    case AsyncOperation op: Wait(co, op, Phase.Update); return;
                    case CustomYieldInstruction c:
                        if (!c.keepWaiting) continue;
                        Wait(co, c, Phase.Update); return;
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    default: Wait(co, null, Phase.Update); return;
                }
            }
        }

        static void Wait(Coroutine co, object what, Phase phase) { co.m_Wait = what; co.m_Phase = phase; co.m_WaitFrame = Time.frameCount; }

        static void Finish(Coroutine co) { co.m_Done = true; s_Running.Remove(co); }

        static bool Ready(Coroutine co)
        {
            if (co.m_Phase != Phase.EndOfFrame && co.m_WaitFrame == Time.frameCount) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return true;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done || co.m_Phase != phase) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (!Ready(co)) continue;
                Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Running.ToArray()) if (co.m_Owner == (object)owner && co.m_Root == routine) Finish(co);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in s_Running.ToArray()) if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Running.ToArray()) if (co.m_Owner == (object)owner) Finish(co);
        }
    }

    internal static class Invoker
    {
        class Entry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() => s_Entries.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
            => s_Entries.Add(new Entry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void Cancel(MonoBehaviour owner, string method)
            => s_Entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => s_Entries.Any(e => e.owner == (object)owner && (method == null || e.method == method));

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e) || e.at > Time.time) continue;
                if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (e.repeat > 0f) e.at += e.repeat; else s_Entries.Remove(e);
                if (e.repeat > 0f && !e.owner.isActiveAndEnabled) continue;
                Lifecycle.CallByName(e.owner, e.method, null);
            }
        }
    }
}
