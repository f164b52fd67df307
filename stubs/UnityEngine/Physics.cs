// Stand-in for Unity's physics types; no simulation.
namespace UnityEngine
{
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { }
}
