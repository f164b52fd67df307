/*
 * Makes a soldier machine jump down to the ground below a pickup point or its jump marker.
 * DoAction finds the landing point by raycast, faces the soldier toward it, turns off the nav
 * agent and starts JumpFallOff. JumpFallOff moves the soldier vertically under gravity each frame,
 * freezes the animation mid-fall and resumes it near the ground. On landing it re-enables the
 * agent at the new position and calls back two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoldierMachineActionJumpFallOffData : SoldierActionData
{
    public SoldierMachineControl parent;
    public PointPickup currentPointPickUp;
}

public class SoldierMachineActionJumpFallOff : SoldierActionBase
{
    SoldierMachineActionJumpFallOffData data;
    float distanceTarget;
    /// <summary>
    /// Set to 3 before the fall loop starts.
    /// </summary>
    float jumpVelocity = 5f;
    /// <summary>
    /// Gravity in units per second squared.
    /// </summary>
    float g = -35f;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierMachineActionJumpFallOffData)dataInput;
        if (data.parent.isInHelicopter)
        {
            data.parent.isInHelicopter = false;
        }

        Vector3 posTarget = GetTransActionPosition();

        Vector3 jumpDirection = (new Vector3(posTarget.x, data.parent.trans.position.y, posTarget.z) - data.parent.trans.position).normalized;
        // The point one unit ahead horizontally, toward the target, and one unit along the
        // soldier's up; its height above the soldier becomes jumpPower.
        Vector3 posHeight = data.parent.trans.position + (new Vector3(posTarget.x, data.parent.trans.position.y, posTarget.z) - data.parent.trans.position).normalized
       + data.parent.trans.up;

        OnJumpFall(posHeight, posTarget, (posHeight.y - data.parent.trans.position.y), jumpDirection, callback);
        base.DoAction(dataInput, callback);
    }

    /// <summary>
    /// Casts down from 2 units above the pickup's transAction, or above transRaycastJump when there
    /// is no pickup, for up to 50 units against mask 8192, and returns the hit. On a miss it falls
    /// back to transRaycastJump's own position, even when a pickup was given.
    /// </summary>
    public Vector3 GetTransActionPosition()
    {
        RaycastHit hit;
        if (data.currentPointPickUp != null)
        {
            Vector3 v = data.currentPointPickUp.transAction.position;
            if (Physics.Raycast(new Vector3(v.x, v.y + 2, v.z), -Vector3.up, out hit, 50f, 8192))
            {
                return hit.point;
            }
        }
        else
        {
            Vector3 v = data.parent.transRaycastJump.position;
            if (Physics.Raycast(new Vector3(v.x, v.y + 2, v.z), -Vector3.up, out hit, 50f, 8192))
            {
                return hit.point;
            }
        }

        return data.parent.transRaycastJump.position;
    }

    private void OnJumpFall(Vector3 posJumpMaxHeight, Vector3 posJumpTarget, float jumpPower, Vector3 jumpDirection, Action<object> callback)
    {
        data.parent.trans.forward = jumpDirection;

        data.parent.dataBiding.IsAim = false;
        // With the agent off, the navmesh cannot override the per-frame position writes; the agent
        // is turned back on at landing.
        data.parent.m_Agent.enabled = false;
        data.parent.SetActiveSoldier(true);
        data.parent.SetupPuppetMaster(true);
        StartCoroutine(JumpFallOff(posJumpMaxHeight, posJumpTarget, jumpPower, jumpDirection, callback));
    }

    private IEnumerator JumpFallOff(Vector3 posJumpMaxHeight, Vector3 posJumpTarget, float jumpPower, Vector3 jumpDirection, Action<object> callback)
    {
        // Starting height above the landing point, used to pause the animation once the soldier
        // has dropped 1 unit.
        distanceTarget = data.parent.trans.position.y - posJumpTarget.y;
        data.parent.dataBiding.IsJumpFallOff = true;

        yield return new WaitForSeconds(0.7f);
        jumpVelocity = 3f;
        bool isJump = true;
        while (isJump)
        {
            yield return new WaitForEndOfFrame();
            float t = Time.deltaTime;
            // Constant-acceleration step: move by v*t + g*t²/2, then v += g*t. With v=3 and t=0.02
            // the soldier moves 0.06 − 0.007 = 0.053 up and v becomes 2.3, so it rises briefly
            // before falling.
            data.parent.trans.position = data.parent.trans.position + Vector3.up * (jumpVelocity * t + g * t * t / 2);
            jumpVelocity = jumpVelocity + g * t;
            // The animation freezes once the soldier is at least 1 unit below its start and still
            // more than 1.5 above the target. Within 1.5 units it plays again, so the end of the
            // clip lines up with touchdown.
            if (data.parent.trans.position.y - posJumpTarget.y <= distanceTarget - 1f)
            {
                if (data.parent.trans.position.y - posJumpTarget.y > 1.5f)
                {
                    data.parent.dataBiding.anim.speed = 0f;
                }
            }

            if (data.parent.trans.position.y - posJumpTarget.y <= 1.5f)
            {
                data.parent.dataBiding.anim.speed = 1f;
            }

            // Landing counts at or below the target height, so the final step can end slightly
            // below the hit point.
            if (data.parent.trans.position.y <= posJumpTarget.y)
            {
                isJump = false;
                data.parent.dataBiding.IsJumpFallOff = false;
                data.parent.m_Agent.enabled = true;
                data.parent.m_Agent.nextPosition = data.parent.trans.position;
                yield return new WaitForSeconds(2.0f);
                if (callback != null)
                {
                    callback(null);
                }

            }
        }
    }
}
