// Stand-in for Dynamic Shadow Projector: DrawTargetObject keeps the target whose shadow it would draw; nothing is drawn.
using UnityEngine;

namespace DynamicShadowProjector
{
    public class DrawTargetObject : MonoBehaviour
    {
        public Transform target;
    }
}
