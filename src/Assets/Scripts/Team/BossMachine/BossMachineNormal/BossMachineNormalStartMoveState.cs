/*
 * Turns the boss toward a given Transform before it moves. Entry computes a flat direction to that
 * Transform, and each update slerps the boss's forward toward it. A boss already at the end of its
 * path goes straight to the threaten state.
 */
using UnityEngine;

[System.Serializable]
public class BossMachineNormalStartMoveState : FSMState
{
    public BossMachineNormalControl parent;
    public Transform trans;
    public Vector3 direction;

    public override void OnEnter(object userData)
    {
        if (!parent.isAlive)
        {
            return;
        }

        parent.splineMovement.moveToPath= true;
        trans = (Transform)userData;
        parent.aim.solver.IKPositionWeight = 0f;
        parent.dataBinding.Move = -1;
        direction = (trans.position - parent.trans.position).normalized;
        direction.y = 0;

        // From here trans holds the boss itself, so OnUpdate rotates the boss rather than the
        // Transform passed in.
        trans = parent.trans;

        if (parent.isFinishPath)
        {
            parent.dataBinding.Move = 0;
            parent.GoToState(parent.threatenState);
        }
    }

    public override void OnUpdate()
    {
        trans.forward = Vector3.Slerp(trans.forward, direction, Time.deltaTime * 5f);
    }
}
