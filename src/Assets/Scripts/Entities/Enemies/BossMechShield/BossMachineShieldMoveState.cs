/*
 * Drives normal spline movement. OnEnter needs the user data to be a boxed int, which becomes the
 * animator's Move value and so the walk direction. OnUpdate zeroes Move while a heal runs, and
 * OnExit pauses the spline.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldMoveState : FSMState
{
    public BossMachineShieldControl parent;

    public override void OnEnter(object userData)
    {
        parent.PlayMoveSFX();
        // An unboxing cast, so passing anything other than a boxed int throws
        // InvalidCastException.
        int direction = (int) userData;
        parent.splineMovement.Resume();
        parent.dataBinding.Move = direction;
        parent.aim.solver.IKPositionWeight = 0f;
    }

    public override void OnUpdate()
    {
        if (parent.healingState.isHealing)
        {
            parent.dataBinding.Move = 0;
        }
    }

    public override void OnExit()
    {
        parent.splineMovement.Pause(float.PositiveInfinity);
        parent.dataBinding.Move = 0;
    }
}
