// Engine members that the plugin stand-ins (DOTween, PoolManager, EnhancedScroller, SWS) need and the game's own code
// does not call: a material's named float properties (DOTween's DOFloat).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        [System.NonSerialized] Dictionary<string, float> m_Floats;
        public float GetFloat(string name) => m_Floats != null && m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => (m_Floats ??= new Dictionary<string, float>())[name] = value;
    }
}
