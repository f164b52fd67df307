// Stand-in for Unity's physics types; no simulation.
namespace UnityEngine
{
    public partial class Collider : Component { public bool enabled { get; set; } = true; }
    public partial class BoxCollider : Collider { }
    public partial class Rigidbody : Component { }
}
