/*
 * Moves a soldier along a NavMesh path to a pickup point, claiming that point and displacing
 * whoever held it. DoAction releases the point held before, claims the new one, stops the agent
 * from moving or turning the body and hooks root motion, so the animator moves the body while the
 * agent only simulates. GotoNextPoint plans the path and starts MoveBypath, which walks the
 * corners one at a time while Update turns the soldier toward the current corner. At the last
 * corner StopAction ends the sprint and the callback fires one second later; outside the walk,
 * Update turns the soldier toward its target instead.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class SoldierMachineActionSprintData : SoldierActionData
{
    public SoldierMachineControl parent;
    public PointPickup pointPickup;
}

public class SoldierMachineActionSprint : SoldierActionBase
{
    SoldierMachineActionSprintData data;
    NavMeshPath paths;
    /// <summary>
    /// True while the path is being walked; Update then faces the current corner, otherwise it
    /// faces the parent's target.
    /// </summary>
    bool isRotate;
    Vector3 posTarget;
    /// <summary>
    /// The path corner currently being walked to; RotateToTarget turns toward it.
    /// </summary>
    Vector3 posAim;
    /// <summary>
    /// Climbs from 0 to 1 each second, then wraps to 0, and scales the aim turn rate, so turning
    /// speeds up and resets every second.
    /// </summary>
    float dampRotate;
    Quaternion rotateDirection;
    Action<object> callback;
    private float speedRotation = 360f;

    public SoldierMachineActionSprint()
    {

    }

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;
        data = (SoldierMachineActionSprintData)dataInput;
        // Release the old point: in free-fight mode only if this soldier still holds it, otherwise
        // always.
        if (data.parent.currentPointPickup != null)
        {
            if (data.parent.isModeFreeFight)
            {
                if (data.parent.currentPointPickup.currentEnemy == data.parent)
                {
                    data.parent.currentPointPickup.currentEnemy = null;
                }
            }
            else
            {
                data.parent.currentPointPickup.currentEnemy = null;
            }
        }
        data.parent.currentPointPickup = data.pointPickup;
        paths = new NavMeshPath();
        // If the new point is free it is claimed; if taken, in free-fight mode this soldier steps
        // aside itself, otherwise the holder is forced out and this soldier takes the point.
        if (data.parent.currentPointPickup.currentEnemy == null)
        {
            data.parent.currentPointPickup.currentEnemy = data.parent;
        }
        else
        {
            if (data.parent.isModeFreeFight)
            {
                data.parent.ForceStep();
            }
            else
            {
                data.parent.currentPointPickup.currentEnemy.soldierRifleControl.ForceStep(); // Trạm này bận người khác đến, lập tức đổi chỗ
                data.parent.currentPointPickup.currentEnemy = data.parent;
            }
        }
        // When the point has a cover, its anchor replaces the point's own position as the
        // destination.
        posTarget = data.pointPickup.GetPosition();
        if(data.pointPickup.cover != null)
        {
            posTarget = data.pointPickup.cover.transAnchor.position;
        }
        // With updatePosition and updateRotation off, OnAnimatorMoveDelegate and the rotate
        // methods move and turn the transform.
        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        GotoNextPoint();
        base.DoAction(dataInput, callback);
    }

    public override void KillAction(Action<object> callback)
    {
        base.StopCoroutine("MoveBypath");
        base.KillAction(callback);
    }

    public void RotateToTarget()
    {
        Vector3 dir = posAim - data.parent.trans.position;
        if (dir != Vector3.zero)
        {
            data.parent.trans.rotation = Quaternion.RotateTowards(data.parent.trans.rotation, Quaternion.LookRotation(dir), 720 * Time.deltaTime);
        }
    }

    void GotoNextPoint()
    {
        if (gameObject.activeSelf)
        {
            if (!data.parent.m_Agent.enabled) return;
            // Root motion moves the transform while the agent does not, so the agent is warped
            // onto the body before planning from there.
            data.parent.m_Agent.Warp(data.parent.trans.position);
            data.parent.m_Agent.CalculatePath(posTarget, paths);
            if (paths.status == NavMeshPathStatus.PathComplete)
            {
                base.StopCoroutine("MoveBypath");
                base.StartCoroutine("MoveBypath");
            }
            else
            {
                Debug.LogError("Null Path Sprint");
            }
        }
    }
    IEnumerator MoveBypath()
    {
        data.parent.dataBiding.Sprint = true;
        isRotate = true;
        // Corner 0 is the start position, so walking starts at corner 1; with 4 corners, corners 1
        // and 2 count as reached within 0.5 units and corner 3, the end, within 1 unit.
        int count = 0;
        while (count < paths.corners.Length - 1)
        {
            count++;
            Vector3 pos = paths.corners[count];
            posAim = pos;
            if (count == paths.corners.Length - 1)
            {
                yield return new WaitUntil(() => CheckEndPos(pos));
            }
            else
            {
                yield return new WaitUntil(() => CheckReachPos(pos));
            }
        }
        StopAction();
    }

    void StopAction()
    {
        isRotate = false;
        base.StopCoroutine("MoveBypath");
        data.parent.dataBiding.Sprint = false;
        // Invoke delays notifying the caller by one second after sprinting stops.
        Invoke("WaitCallback", 1f);
    }

    void WaitCallback()
    {
        if (callback != null)
            callback(null);
    }

    bool CheckEndPos(Vector3 pos)
    {
        if (Vector3.Distance(data.parent.trans.position, pos) <= 1f)
        {
            return true;
        }
        return false;
    }

    bool CheckReachPos(Vector3 pos)
    {
        if (Vector3.Distance(data.parent.trans.position, pos) <= 0.5f)
        {
            return true;
        }
        return false;
    }

    void OnAnimatorMoveDelegate()
    {
        // Root motion gives the horizontal position and the agent's simulated height keeps the
        // body on the NavMesh; the agent is then set to the result so both stay in step.
        Vector3 pos = data.parent.dataBiding.anim.rootPosition;
        pos.y = data.parent.m_Agent.nextPosition.y;
        data.parent.trans.position = pos;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }

    void Update()
    {
        if (isRotate)
        {
            RotateToTarget();
        }
        else
        {
            RotateAimTarget();
        }
        // Draws the planned path in red in the Scene view every frame.
        if (paths.corners.Length > 1)
        {
            for (int i = 0; i < paths.corners.Length - 1; i++)
            {
                Debug.DrawLine(paths.corners[i], paths.corners[i + 1], Color.red);
            }
        }
    }

    public void RotateAimTarget()
    {
        data.parent.m_Agent.updateRotation = false;
        dampRotate = dampRotate + Time.deltaTime;
        if (dampRotate > 1f)
            dampRotate = 0f;

        Vector3 newDir = data.parent.TargetPosition - data.parent.trans.position;
        newDir.Normalize();
        float x = newDir.x;
        float z = newDir.z;
        // The heading only changes when the level part of the direction is large enough; a
        // normalized direction of (0.2, 0.95, 0.2) fails both checks and keeps the last heading.
        if (Mathf.Abs(x) > 0.3f || Mathf.Abs(z) > 0.3f)
        {
            float rotateValue = Mathf.Atan2(x, z) * Mathf.Rad2Deg;
            rotateDirection = Quaternion.AngleAxis(rotateValue, Vector3.up);
        }

        // The turn step is at most 360 times dampRotate degrees per second, so zero at each wrap
        // and 360 just before it.
        data.parent.trans.rotation = Quaternion.RotateTowards(data.parent.trans.rotation, rotateDirection, Time.deltaTime * speedRotation * dampRotate);
    }
}
