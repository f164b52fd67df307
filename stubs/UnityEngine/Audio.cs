// Stand-in for Unity's audio types: they keep the state the code sets; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { public float length { get; set; } = 1f; }
}
