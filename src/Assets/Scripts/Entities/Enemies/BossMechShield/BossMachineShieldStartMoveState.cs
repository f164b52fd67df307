/*
 * Walks the boss along its opening route toward a waypoint passed as the Transform user data, and
 * turns it smoothly to face that point every frame. A dead boss skips entry, and when the path is
 * already finished it goes straight to the threaten state.
 */
using UnityEngine;

[System.Serializable]
public class BossMachineShieldStartMoveState : FSMState
{
    public BossMachineShieldControl parent;

    public Transform trans;
    public Vector3 direction;

    public override void OnEnter(object userData)
    {
        if (parent.isAlive == false)
        {
            return;
        }

        parent.PlayMoveSFX();
        parent.splineMovement.Resume();
        parent.splineMovement.moveToPath = true;
        Transform point = (Transform) userData;
        parent.dataBinding.Move = -1;
        // The direction is fixed at entry, so the turn aims at where the waypoint was at that
        // moment, not where it is now.
        direction = (point.position - parent.trans.position).normalized;
        trans = parent.trans;
        // Leaves right away when the path is already complete and threatens instead, so the boss
        // does not keep walking.
        if (parent.isFinishPath)
        {
            parent.dataBinding.Move = 0;
            parent.GoToState(parent.threatenState);
        }
    }

    public override void OnUpdate()
    {
        // Turns a fraction of the way each frame: at 60 fps the factor is about 0.083, so most of
        // the turn happens within about half a second.
        trans.forward = Vector3.Slerp(trans.forward, direction, Time.deltaTime * 5);
    }

    public override void OnExit()
    {
        if (parent.isAlive == false)
        {
            parent.dataBinding.Move = 0;
            parent.splineMovement.Pause(float.PositiveInfinity);
        }
    }
}
