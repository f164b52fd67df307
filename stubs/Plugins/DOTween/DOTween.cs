// Stand-in for DOTween's core (DG.Tweening): tweens run on the engine's frame loop (EngineLoop.OnUpdate) with
// DOTween's easing curves, loops, delays, unscaled updates, callbacks and controls. As in DOTween's safe mode, a
// tween whose target object was destroyed, or whose setter fails, is killed silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, InBack, OutBack, OutCirc, OutExpo }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast }
    public enum PathType { Linear }
    public enum PathMode { Ignore, Full3D }
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, delayElapsed, elapsed, timeScale = 1f;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal bool ignoreTimeScale, playing = true, active = true, initialized, started, complete;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal TweenCallback<int> onWaypointChange;
        internal Action init;              // reads the start values when the tween starts (after its delay)
        internal Action<float, int> apply; // sets the value at an eased position, after that many incremental loops

        internal void Step(float dt)
        {
            if (!active || !playing) return;
            if (target is Object o && !o) { active = false; return; }
            dt *= timeScale;
            if (delayElapsed < delay) { delayElapsed += dt; if (delayElapsed < delay) return; dt = delayElapsed - delay; }
            if (!started) { started = true; Init(); Fire(onStart); if (!active) return; }
            elapsed += dt;
            while (duration > 0f && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration; Set(1f); completedLoops++;
                if (active) Fire(onStepComplete);
                if (!active) return;
            }
            bool done = loops >= 0 && elapsed >= duration;
            if (done) completedLoops = loops - 1;
            Set(duration > 0f ? Mathf.Min(1f, elapsed / duration) : 1f);
            if (active) Fire(onUpdate);
            if (done && active) Finish(true);
        }

        void Finish(bool stepCallback)
        {
            complete = true; playing = false; completedLoops = loops;
            if (stepCallback) { Fire(onStepComplete); if (!active) return; }
            Fire(onComplete);
            active = false; // auto-kill
        }

        internal void Complete()
        {
            if (!active || complete || loops < 0) return;
            Init(); completedLoops = loops - 1; elapsed = duration;
            Set(1f);
            if (active) Fire(onUpdate);
            if (active) Finish(false);
        }

        internal void Rewind()
        {
            if (!active) return;
            Init(); completedLoops = 0; elapsed = delayElapsed = 0f; complete = playing = false;
            Set(0f);
        }

        void Init()
        {
            if (initialized) return;
            initialized = true;
            try { init?.Invoke(); } catch (Exception e) { Fail(e); }
        }

        void Set(float p)
        {
            if (!active) return;
            float t = loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1f - p : p;
            try { apply(Eval(ease, t), loopType == LoopType.Incremental ? completedLoops : 0); } catch (Exception e) { Fail(e); }
        }

        void Fail(Exception e) { active = false; Debug.LogWarning($"DOTween: a tween was killed because its target failed ({e.Message})"); }

        internal void Fire(TweenCallback cb) { try { cb?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal void Fire(int waypoint) { try { onWaypointChange?.Invoke(waypoint); } catch (Exception e) { Debug.LogException(e); } }

        static float Eval(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutCirc: t -= 1f; return Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                default: return -t * (t - 2f);
            }
        }
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        static DOTween() { EngineLoop.ResetHooks += () => s_Tweens.Clear(); }

        internal static Tweener Make(object target, float duration, Action init, Action<float, int> apply)
        {
            if (!s_Hooked) { s_Hooked = true; EngineLoop.OnUpdate += Update; }
            var t = new Tweener { target = target, duration = duration, init = init, apply = apply };
            s_Tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in s_Tweens.ToArray()) t.Step(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            s_Tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float s = 0f;
            return Make(null, duration, () => s = getter(), (e, k) => setter(s + (endValue - s) * (e + k)));
        }
        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            int s = 0;
            return Make(null, duration, () => s = getter(), (e, k) => setter((int)Math.Round(s + (endValue - s) * (double)(e + k))));
        }
        public static Tweener To(Func<string> getter, Action<string> setter, string endValue, float duration)
        {
            string s = "";
            endValue ??= "";
            return Make(null, duration, () => s = getter() ?? "", (e, k) =>
            {   // the end text replaces the start text character by character
                int n = Mathf.Clamp(Mathf.RoundToInt(e * endValue.Length), 0, endValue.Length);
                setter(n == endValue.Length ? endValue : endValue.Substring(0, n) + (n < s.Length ? s.Substring(n) : ""));
            });
        }

        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
                if (t.active && (ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId)))) { t.active = false; n++; }
            return n;
        }

        public static void Clear()
        {
            foreach (var t in s_Tweens) t.active = false;
            s_Tweens.Clear();
        }

        // withCallbacks concerns sequences' nested callbacks; there are none here (OnComplete is always called).
        public static int CompleteAll(bool withCallbacks)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray()) if (t.active && !t.complete && t.loops >= 0) { t.Complete(); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null) t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.ignoreTimeScale = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (t != null) t.onWaypointChange = action; return t; }
    }

    // As in DOTween, the controls accept a null or dead tween and do nothing.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.active = false;
        }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && !t.complete) t.playing = true; return t; }
        public static void Rewind(this Tween t) => t?.Rewind();
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }
}
