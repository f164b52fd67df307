// Stand-in for Unity's audio types: they keep the state the code sets; nothing is heard. A played clip counts as
// playing for its length (unscaled time), or until stopped if it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object { public float length { get; set; } = 1f; }

    public partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        bool m_Playing, m_Paused;
        float m_Until, m_PausedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => m_Playing && !m_Paused && (m_Loop || Time.unscaledTime < m_Until);

        public void Play() { m_Playing = true; m_Paused = false; m_Until = Time.unscaledTime + (m_Clip ? m_Clip.length / Mathf.Max(0.01f, Mathf.Abs(m_Pitch)) : 0f); }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (!m_Paused) { m_Paused = true; m_PausedAt = Time.unscaledTime; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_Until += Time.unscaledTime - m_PausedAt; } }
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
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
