// Stand-in for PuppetMaster (RootMotion.Dynamics): the puppet keeps its mode, state and weights, and a muscle the hits it
// takes; there is no ragdoll simulation.
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode { Active, Kinematic, Disabled }
        public enum State { Alive, Dead }
        public Mode mode;
        public State state;
        public float pinWeight = 1f;
        public float muscleWeight = 1f;
    }

    public class MuscleCollisionBroadcaster : MonoBehaviour
    {
        internal float m_UnPin;
        internal Vector3 m_Force, m_Position;
        public void Hit(float unPin, Vector3 force, Vector3 position) { m_UnPin += unPin; m_Force = force; m_Position = position; }
    }
}
