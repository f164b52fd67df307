// Stand-in for Final IK (RootMotion.FinalIK): AimIK keeps its solver's weight, target and bones, and a rotation limit
// its default local rotation; nothing is posed.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    [Serializable]
    public class IKSolverAim
    {
        [Serializable] public class Bone { public RotationLimit rotationLimit; }
        public float IKPositionWeight = 1f;
        public Transform target;
        public Bone[] bones = new Bone[0];
    }

    public class RotationLimit : MonoBehaviour
    {
        internal Quaternion m_DefaultLocalRotation = Quaternion.identity;
        public void SetDefaultLocalRotation() => m_DefaultLocalRotation = transform.localRotation;
    }
}
