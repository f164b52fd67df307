// Stand-in for Unity's physics: no forces, gravity or collisions. Queries are answered from the world bounds of the
// live, enabled colliders with plain geometry (layer masks honoured); a non-kinematic Rigidbody only moves by the
// velocity the code gives it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true, m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds
        {
            get
            {
                var l = LocalBounds;
                var b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
                return b;
            }
        }
    }

    public partial class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Bounds LocalBounds => new Bounds(m_Center, m_Size);
    }

    public partial class WheelCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm => 0f;
        internal override Bounds LocalBounds => new Bounds(m_Center, Vector3.one * (2f * m_Radius));
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.TransformPoint(m_Center); quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f); }
    }

    public partial class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f;
        [SerializeField] bool m_IsKinematic;
        public Rigidbody() { Frame.Track(this, () => { if (!m_IsKinematic) transform.position += velocity * Time.deltaTime; }); }
        public Vector3 velocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 centerOfMass { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
        public static explicit operator LayerMask(long mask) => (int)mask; // a prefab's "mask": 8192 (JSON integers are long)
    }

    public static class Physics
    {
        static IEnumerable<Collider> Live(int layerMask) => GameObject.s_All.ToArray()
            .Where(g => g && g.InScene && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Live(layerMask))
            {
                var b = c.bounds;
                if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c };
            }
            return best < float.MaxValue;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
            => Live(-1).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
    }
}
