// Stand-in for Unity's audio types: they keep the state the code sets; nothing is heard.
namespace UnityEngine
{
    public partial class AudioClip : Object { public float length { get; set; } = 1f; }
    public partial class AudioSource : Behaviour { }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object { }
    public partial class AudioMixerSnapshot : Object { }
    public partial class AudioMixerGroup : Object { }
}
