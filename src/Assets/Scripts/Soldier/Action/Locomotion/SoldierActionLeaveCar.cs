/*
 * Makes a soldier hop down from a vehicle to the ground straight below it, found by a downward
 * raycast. The transform is stepped each frame under gravity -20, and on landing m_Agent is
 * re-enabled and PuppetMaster made kinematic before the callback runs at once. It also hooks a
 * handler that copies the animator's root position into the transform and m_Agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionLeaveCarData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup currentPointPickUp;
}

public class SoldierActionLeaveCar: SoldierActionBase
{
    SoldierActionLeaveCarData data;
    float distanceTarget;
    Transform trans;
    private Vector3 direction;
    private float jumpVelocity = 5f;
    private float g = -20f;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionLeaveCarData)dataInput;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        trans = data.parent.trans;
        if (data.parent.isInTruckCar)
        {
            data.parent.isInTruckCar = false;
        }
        data.parent.dataBiding.IsClimHumvee = false;

        ClimbHumvee(callback);
        base.DoAction(dataInput, callback);
    }

    public Vector3 GetTransActionPosition()
    {
        RaycastHit hit;
            Vector3 transCurrent = data.parent.trans.position;
            // Casts from 2 units above the soldier down 50 units, against layer 13 only; on a miss
            // the current position becomes the target.
            if (Physics.Raycast(new Vector3(transCurrent.x, transCurrent.y + 2f, transCurrent.z), -Vector3.up, out hit, 50f, 1 << 13))
            {
                return hit.point;
            }

        return data.parent.trans.position;
    }

    private void ClimbHumvee(Action<object> callback)
    {
        Vector3 posJumpTarget = GetTransActionPosition();
        // The target lies straight below, so direction's x and z are zero and the 0.02 added to z
        // in the step is the only horizontal drift.
        direction = (new Vector3(posJumpTarget.x, 0, posJumpTarget.z) - new Vector3(trans.position.x, 1, trans.position.z)).normalized;
        StartCoroutine(JumpFallOff(posJumpTarget, callback));
    }

    IEnumerator JumpFallOff(Vector3 posJumpTarget, Action<object> callback)
    {
        // An upward speed of 1.2 with g at -20 rises for 1.2/20 = 0.06 s before falling.
        jumpVelocity = 1.2f;
        bool isJump = true;

        while (isJump)
        {
            yield return new WaitForEndOfFrame();
            float t = Time.deltaTime;
            Vector3 currentPos = trans.position + new Vector3(direction.x, 1, direction.z + 0.02f) * (jumpVelocity * t + g * t * t / 2f);
            trans.position = currentPos;
            jumpVelocity = jumpVelocity + g * t;
            if (trans.position.y - posJumpTarget.y <= 0)
            {
                isJump = false;
                data.parent.SetupPuppetMaster(true);
                data.parent.m_Agent.enabled = true;
                data.parent.m_Agent.nextPosition = trans.position;
                if (callback != null)
                {
                    callback.Invoke(null);
                }
            }
        }
    }

    void OnAnimatorMoveDelegate()
    {
        Vector3 _newRootPosition = data.parent.dataBiding.anim.rootPosition;
        data.parent.trans.position = _newRootPosition;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }
}
