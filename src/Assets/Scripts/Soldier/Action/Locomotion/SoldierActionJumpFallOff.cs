/*
 * Drops a soldier to ground found by a downward raycast, stepping the transform by hand each frame
 * under fixed gravity. m_Agent is off during the fall and back on at landing, the animator pauses
 * through the middle of the drop, and the callback runs 0.2 seconds after touchdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionJumpFallOffData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup currentPointPickUp;
}

public class SoldierActionJumpFallOff: SoldierActionBase
{
    SoldierActionJumpFallOffData data;
    float distanceTarget;
    Transform trans;
    private Vector3 direction;
    private float jumpVelocity = 5f;
    private float g = -35f;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionJumpFallOffData)dataInput;
        trans = data.parent.trans;
        if (data.parent.isInHelicopter)
        {
            data.parent.isInHelicopter = false;
        }
        Vector3 posJumpTarget = GetTransActionPosition();
        Vector3 posPrevJump = data.parent.trans.position + (new Vector3(posJumpTarget.x, 1, posJumpTarget.z) - data.parent.trans.position).normalized + data.parent.trans.up;
        // Negated because the step is scaled by a signed displacement: while rising, the soldier
        // drifts away from the target, and while falling the negative scale carries it toward the
        // target.
        direction = -(new Vector3(posJumpTarget.x, 0, posJumpTarget.z) - new Vector3(trans.position.x, 1, trans.position.z)).normalized;
        if (data.currentPointPickUp == null)
        {
            // With no pickup point the fall is straight down, as only direction's x and z reach
            // the step.
            direction = Vector3.up;
        }
        OnJumpFall(posPrevJump, posJumpTarget, callback);
        base.DoAction(dataInput, callback);
    }

    public Vector3 GetTransActionPosition()
    {
        RaycastHit hit;
        if (data.currentPointPickUp != null)
        {
            Vector3 transPoint = data.currentPointPickUp.transAction.position;
            // Casts from 2 units above the point down 50 units, against layer 13 only; a miss
            // falls back to transRaycastJump.
            if (Physics.Raycast(new Vector3(transPoint.x, transPoint.y + 2f, transPoint.z), -Vector3.up, out hit, 50f, 1 << 13))
            {
                return hit.point;
            }
        }
        else
        {
            Vector3 transCurrent = data.parent.transRaycastJump.position;
            if (Physics.Raycast(new Vector3(transCurrent.x, transCurrent.y + 2f, transCurrent.z), -Vector3.up, out hit, 50f, 1 << 13))
            {
                return hit.point;
            }
        }

        return data.parent.transRaycastJump.position;
    }

    public void OnJumpFall(Vector3 posJumpMaxHeight, Vector3 posJumpTarget, Action<object> callback)
    {
        data.parent.dataBiding.Height = 2;
        data.parent.dataBiding.IsAim = false;
        data.parent.m_Agent.enabled = false;
        data.parent.SetActiveSoldier(true);
        data.parent.SetupPuppetMaster(true);
        StartCoroutine(JumpFallOff(posJumpMaxHeight, posJumpTarget, callback));
    }

    IEnumerator JumpFallOff(Vector3 posJumpMaxHeight, Vector3 posJumpTarget, Action<object> callback)
    {
        // Starting height above the target, used to pause the animator after the first unit of
        // drop.
        distanceTarget = trans.position.y - posJumpTarget.y;
        data.parent.dataBiding.IsJumpFallOff = true;
        yield return new WaitForSeconds(0.1f);
        // Overrides the field's initial 5; at speed 4 with g at -35, the rise lasts 4/35, about
        // 0.11 s.
        jumpVelocity = 4f;
        bool isJump = true;

        while (isJump)
        {
            yield return new WaitForEndOfFrame();
            float t = Time.deltaTime;
            Vector3 currentPos = trans.position + new Vector3(direction.x, 1, direction.z) * (jumpVelocity * t + g * t * t / 2f);
            trans.position = currentPos;
            jumpVelocity = jumpVelocity + g * t;
            // Pauses the animator once the soldier is at least 1 unit below the start and still
            // more than 1.5 above the ground; a start 2.5 units or less above the ground never
            // pauses.
            if (trans.position.y - posJumpTarget.y <= distanceTarget - 1f)
            {
                if (trans.position.y - posJumpTarget.y > 1.5f)
                {
                    data.parent.dataBiding.anim.speed = 0;
                }
            }
            if (trans.position.y - posJumpTarget.y <= 1.5f)
            {
                data.parent.dataBiding.anim.speed = 1;
            }
            // Ends the loop at or below target height and syncs m_Agent.nextPosition, so the agent
            // resumes from the landing spot.
            if (trans.position.y - posJumpTarget.y <= 0)
            {
                isJump = false;
                data.parent.dataBiding.IsJumpFallOff = false;
                data.parent.m_Agent.enabled = true;
                data.parent.m_Agent.nextPosition = trans.position;
                yield return new WaitForSeconds(0.2f);
                if (callback != null)
                {
                    callback.Invoke(null);
                }
            }
        }
    }
}
