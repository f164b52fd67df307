/*
 * Makes a soldier wander near a pickup point: each leg targets a position from the point's
 * GetPosMoveArround and is walked corner by corner with the same root-motion and strafing scheme
 * as the plain move. The end of the first leg starts the next leg and also a 2.5 s timer; when it
 * expires, the speed is zeroed and the callback fires. Legs keep chaining until then, and isStop
 * ensures the timer starts only once per DoAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SoldierActionMoveAroundPointData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup pointPickup;
    /// <summary>
    /// Value written to the animator Speed parameter while walking.
    /// </summary>
    public int speedMove;
}

public class SoldierActionMoveAroundPoint : SoldierActionBase
{
    private SoldierActionMoveAroundPointData data;
    private NavMeshPath paths;
    private Vector3 posTarget;
    private Action<object> callback;
    /// <summary>
    /// Set when the 2.5 s stop timer starts, so later legs do not restart it.
    /// </summary>
    private bool isStop;
    private Vector3 posAim = Vector3.zero;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;
        data = (SoldierActionMoveAroundPointData)dataInput;
        paths = new NavMeshPath();
        // Reset here so each DoAction gets one stop timer.
        isStop = false;
        Vector3 dir = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dir.Normalize();
        data.parent.trans.forward = dir;

        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        GotoNextPoint();

        base.DoAction(dataInput, callback);
    }

    public override void KillAction(Action<object> callback)
    {
        StopCoroutine("MoveBypath");
        base.KillAction(callback);
    }

    void GotoNextPoint()
    {
        if (data.parent.m_Agent.enabled == false)
        {
            return;
        }
        // A new destination is chosen on every leg, based on this component's own transform
        // position.
        posTarget = data.pointPickup.GetPosMoveArround(transform.position);
        data.parent.m_Agent.Warp(data.parent.trans.position);
        data.parent.m_Agent.CalculatePath(posTarget, paths);

        // A failed leg logs an error but does not stop the action; MoveBypath's caller still
        // starts the stop timer.
        if (paths.status == NavMeshPathStatus.PathComplete)
        {
            StopCoroutine("MoveBypath");
            StartCoroutine("MoveBypath");
            StopCoroutine("LoopMove");
            StartCoroutine("LoopMove");
        }
        else
        {
            Debug.LogError("Null Path Move");
        }
    }

    IEnumerator MoveBypath()
    {
        data.parent.dataBiding.Speed = data.speedMove;
        // Waits on corners 1 to Length-1; corners[0] is the start position.
        for (int count = 0; count < paths.corners.Length - 1; count++)
        {
            Vector3 pos = paths.corners[count + 1];
            posAim = pos;
            yield return new WaitUntil(() => CheckReachPos(pos));
        }
        // Chains straight into the next leg before checking the timer, so the soldier keeps moving
        // during the 2.5 s wait.
        GotoNextPoint();
        if (isStop == false)
        {
            StopCoroutine("DelayStopAction");
            StartCoroutine("DelayStopAction");
        }
    }

    IEnumerator DelayStopAction()
    {
        // Set before the wait, so any leg finishing within the 2.5 s sees the timer as already
        // running.
        isStop = true;
        yield return new WaitForSeconds(2.5f);
        // For example, if the first leg ends at t and the next leg ends at t+1.5, a third leg
        // starts and the action still stops at t+2.5.
        StopAction();
    }

    IEnumerator LoopMove()
    {
        yield return new WaitForSeconds(0.05f);

        while (true)
        {
            PlayAnim();

            yield return new WaitForSeconds(0.05f);
        }
    }

    void PlayAnim()
    {
        Vector3 dirTarget = posAim - data.parent.trans.position;
        dirTarget.Normalize();
        // Local-space blend vector toward the current corner: x along the soldier's right, y along
        // its forward.
        float x = Vector3.Dot(data.parent.trans.right, dirTarget);
        float y = Vector3.Dot(data.parent.trans.forward, dirTarget);
        Vector2 dir = new Vector2(x, y);
        data.parent.dataBiding.MoveVelocity = dir;

        // Keeps facing the target horizontally while moving.
        Vector3 dirTargetLook = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dirTargetLook.Normalize();
        data.parent.trans.forward = dirTargetLook;
    }

    void StopAction()
    {
        // Halts the current leg; the speed parameter at 0 stops the root motion that carries the
        // soldier.
        StopCoroutine("MoveBypath");
        data.parent.dataBiding.Speed = 0;
        if (callback != null) callback(null);
    }

    bool CheckReachPos(Vector3 pos)
    {
        // A corner counts as reached within 0.2 units.
        if (Vector3.Distance(data.parent.trans.position, pos) <= 0.2f)
        {
            return true;
        }
        return false;
    }

    private void OnAnimatorMoveDelegate()
    {
        // Root motion sets the horizontal position and the agent keeps the height on the NavMesh;
        // the result is written back to the agent.
        Vector3 position = data.parent.dataBiding.anim.rootPosition;
        position.y = data.parent.m_Agent.nextPosition.y;

        data.parent.trans.position = position;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }

    private void Update()
    {
        // Debug drawing of the current leg only.
        if (paths.corners.Length > 1)
        {
            for (int count = 0; count < paths.corners.Length - 1; count++)
            {
                Debug.DrawLine(paths.corners[count], paths.corners[count + 1], Color.red);
            }
        }
    }
}
