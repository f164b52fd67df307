// Stand-in for Unity's animation types: they keep the state the code sets; no clip is played, so root motion is
// zero. An enabled Animator sends OnAnimatorMove to the scripts on its object each frame, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();

        public Animator() { Frame.Track(this, () => { foreach (var mb in GetComponents<MonoBehaviour>()) if (Lifecycle.Runs(mb)) Lifecycle.Send(mb, "OnAnimatorMove"); }); }

        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; } }
        public float speed { get; set; } = 1f;
        public Vector3 rootPosition => transform.position;

        public void SetFloat(int id, float value) => m_Params[id] = value;
        public void SetInteger(int id, int value) => m_Params[id] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public void SetTrigger(int id) => m_Params[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public float GetFloat(int id) => m_Params.TryGetValue(id, out var v) && v is float f ? f : 0f;
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public partial class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        string m_Playing;

        public AnimationState this[string name] => m_States.TryGetValue(name, out var s) ? s : m_States[name] = new AnimationState();
        public bool isPlaying => m_Playing != null;
        public bool IsPlaying(string name) => m_Playing == name;
        public bool Play(string animation) { m_Playing = animation; return true; }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation);
        public void Rewind(string name) => this[name].time = 0f;
        public void Stop() { m_Playing = null; foreach (var s in m_States.Values) s.time = 0f; }
    }
}
