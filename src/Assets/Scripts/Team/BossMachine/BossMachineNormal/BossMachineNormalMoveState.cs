/*
 * Walks the boss along its spline. Entry resumes the spline, sets the move animation value from
 * userData and zeroes aim IK; exit pauses movement and resets the value to 0.
 */
using UnityEngine;

[System.Serializable]
public class BossMachineNormalMoveState : FSMState
{
    public BossMachineNormalControl parent;

    public override void OnEnter(object userData)
    {
        if (!parent.isAlive)
        {
            return;
        }

        // userData must be a boxed int, or this cast fails.
        int moveType = (int)userData;
        parent.splineMovement.Resume();
        parent.splineMovement.moveToPath = true;
        parent.dataBinding.Move = moveType;
        parent.aim.solver.IKPositionWeight = 0f;
    }

    public override void OnExit()
    {
        parent.splineMovement.Pause(Mathf.Infinity);
        parent.dataBinding.Move = 0;
    }
}
