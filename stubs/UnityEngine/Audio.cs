// Stand-in for Unity's audio types: they keep the state the code sets; nothing is heard, so a source writes a log
// line ("Audio: ...") when it starts playing a clip, when it stops, and when the volume of its playing clip changes.
// As in Unity, a source plays its clip when it is enabled if playOnAwake, and stops when it is disabled (it is a
// MonoBehaviour here only to get those two messages); playOnAwake is off unless a prefab or scene file sets it, since
// an unassigned clip is a blank placeholder. A played clip counts as playing for its length (unscaled time), or until
// stopped if it loops; a one-shot counts as playing for its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object { public float length { get; set; } = 1f; }

    public partial class AudioSource : MonoBehaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop, m_PlayOnAwake;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        bool m_Playing, m_Paused;
        float m_Until, m_OneShotUntil, m_PausedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float volume
        {
            get => m_Volume;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != m_Volume && ClipPlaying) Say("volume " + v);
                m_Volume = v;
            }
        }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool ignoreListenerPause { get; set; }
        bool ClipPlaying => m_Playing && !m_Paused && (m_Loop || Time.unscaledTime < m_Until);
        public bool isPlaying => ClipPlaying || !m_Paused && Time.unscaledTime < m_OneShotUntil;

        public void Play()
        {
            m_Paused = false;
            m_Playing = m_Clip;
            if (!m_Playing) return;
            m_Until = Time.unscaledTime + Length(m_Clip);
            Say($"plays {m_Clip.name}{(m_Loop ? " in a loop" : "")}, volume {m_Volume}");
        }
        public void Stop()
        {
            if (isPlaying) Say("stops");
            m_Playing = false; m_Paused = false; m_OneShotUntil = 0f;
        }
        public void Pause() { if (!m_Paused) { m_Paused = true; m_PausedAt = Time.unscaledTime; } }
        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_Until += Time.unscaledTime - m_PausedAt;
            m_OneShotUntil += Time.unscaledTime - m_PausedAt;
        }
        public void PlayOneShot(AudioClip clip)
        {
            if (!clip) return;
            m_OneShotUntil = Mathf.Max(m_OneShotUntil, Time.unscaledTime + Length(clip));
            Say($"plays {clip.name} once, volume {m_Volume}");
        }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() => Stop();

        float Length(AudioClip c) => c.length / Mathf.Max(0.01f, Mathf.Abs(m_Pitch));
        void Say(string what) => Debug.Log($"Audio: {name} {what}{(AudioListener.pause && !ignoreListenerPause ? " (listener paused)" : "")}");
    }

    public static class AudioListener
    {
        static AudioListener() { EngineLoop.ResetHooks += () => { pause = false; volume = 1f; }; }
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();
        public bool SetFloat(string name, float value) { m_Floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Floats.TryGetValue(name, out value);
        public AudioMixerSnapshot FindSnapshot(string name) => m_Snapshots.TryGetValue(name, out var s) ? s : m_Snapshots[name] = new AudioMixerSnapshot { name = name };
    }
    public partial class AudioMixerSnapshot : Object { public void TransitionTo(float timeToReach) { } }
    public partial class AudioMixerGroup : Object { }
}
