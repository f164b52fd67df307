// Stand-in for UnityEngine.AI: there is no navigation mesh, so every path is the straight line [start, target] and
// a NavMeshAgent moves straight to its destination at its speed each frame.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public partial class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f, m_StoppingDistance;
        [SerializeField] bool m_AutoBraking = true, m_UpdatePosition = true, m_UpdateRotation = true;
        Vector3? m_Next, m_Destination;

        public NavMeshAgent() { Frame.Track(this, Tick); }

        public float speed { get => m_Speed; set => m_Speed = value; }
        public bool autoBraking { get => m_AutoBraking; set => m_AutoBraking = value; }
        public bool updateRotation { get => m_UpdateRotation; set => m_UpdateRotation = value; }
        public bool updatePosition
        {
            get => m_UpdatePosition;
            set { if (value && !m_UpdatePosition) transform.position = nextPosition; else if (!value && m_UpdatePosition) m_Next = transform.position; m_UpdatePosition = value; }
        }
        public Vector3 nextPosition
        {
            get => m_UpdatePosition || m_Next == null ? transform.position : m_Next.Value;
            set { m_Next = value; if (m_UpdatePosition) transform.position = value; }
        }

        public bool Warp(Vector3 newPosition) { m_Destination = null; nextPosition = newPosition; transform.position = newPosition; return true; }
        public bool SetDestination(Vector3 target) { if (!isActiveAndEnabled) return false; m_Destination = target; return true; }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isActiveAndEnabled) return false;
            path.corners = new[] { nextPosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        void Tick()
        {
            if (m_Destination == null) return;
            Vector3 from = nextPosition, to = m_Destination.Value;
            if (Vector3.Distance(from, to) <= m_StoppingDistance) return;
            var dir = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (m_UpdateRotation && dir.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(dir);
            nextPosition = Vector3.MoveTowards(from, to, m_Speed * Time.deltaTime);
        }
    }
}
