// Stand-in for the engine's own per-frame work after the scripts' Update: NavMeshAgents and Rigidbodies move,
// Animators send OnAnimatorMove, and the services (IAP, Ads) answer on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Frame
    {
        static readonly List<(Component owner, Action tick)> s_Ticks = new List<(Component, Action)>();
        static readonly List<(int frame, Action action)> s_Later = new List<(int, Action)>();
        static bool s_Hooked;

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.OnUpdate += Run;
            EngineLoop.ResetHooks += () => { s_Ticks.Clear(); s_Later.Clear(); };
        }

        // tick runs each frame while the component is live in a scene (active, enabled)
        internal static void Track(Component owner, Action tick) { Hook(); s_Ticks.Add((owner, tick)); }
        internal static void NextFrame(Action action) { Hook(); s_Later.Add((Time.frameCount, action)); }

        static bool Live(Component c) => c.m_GameObject != null && c.m_GameObject.InScene && c.m_GameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Run()
        {
            s_Ticks.RemoveAll(t => t.owner.m_Destroyed);
            foreach (var (owner, tick) in s_Ticks.ToArray()) if (!owner.m_Destroyed && Live(owner)) Safe(tick);
            var due = s_Later.Where(l => l.frame < Time.frameCount).ToList();
            s_Later.RemoveAll(l => l.frame < Time.frameCount);
            foreach (var (_, action) in due) Safe(action);
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }
}
