// Stand-in for Unity's animation types: they keep the state the code sets; nothing moves by itself.
namespace UnityEngine
{
    public partial class Animator : Behaviour { }
    public partial class Animation : Behaviour { }
}
