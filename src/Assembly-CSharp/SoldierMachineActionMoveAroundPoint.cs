/*
 * Moves a soldier machine to a spot around a pickup point along a NavMesh path, without claiming
 * the point. The spot comes from the point's GetPosMoveArround. Movement follows the animator's
 * root motion while MoveBypath walks the corners within 0.2 units and LoopMove refreshes the
 * strafe blend every 0.05 s. After the last corner, speed goes to zero and the callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class SoldierMachineActionMoveAroundPointData : SoldierActionData
{
    public SoldierMachineControl parent;
    public PointPickup pointPickup;
    public int speedMove;
}

public class SoldierMachineActionMoveAroundPoint : SoldierActionBase
{
    SoldierMachineActionMoveAroundPointData data;
    NavMeshPath paths;
    Vector3 posTarget;
    Action<object> callback;

    Vector3 posAim = Vector3.zero;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;
        data = (SoldierMachineActionMoveAroundPointData)dataInput;
        paths = new NavMeshPath();

        // The spot is chosen from this component's own transform position, not from parent.trans.
        posTarget = data.pointPickup.GetPosMoveArround(transform.position);

        Vector3 forward = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        forward.Normalize();
        data.parent.trans.forward = forward;

        // Root motion drives the transform; the agent only plans the path and supplies height
        // through the delegate.
        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.OnAnimatorMoveDelegate += CurrentSoldier_OnAnimatorMoveDelegate;
        GotoNextPoint();
        base.DoAction(dataInput, callback);
    }

    /// <summary>
    /// Stopping MoveBypath keeps a killed action from reaching StopAction and calling back.
    /// </summary>
    public override void KillAction(Action<object> callback)
    {
        StopCoroutine("MoveBypath");
        base.KillAction(callback);
    }

    void GotoNextPoint()
    {
        if (gameObject.activeSelf)
        {
            // Moves the agent to the transform's real position before planning, since the agent
            // does not update its own position.
            data.parent.m_Agent.Warp(data.parent.trans.position);

            data.parent.m_Agent.CalculatePath(posTarget, paths);
            // Only a complete path starts the walk; a partial or invalid one just logs, and no
            // callback is sent.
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
    }

    IEnumerator MoveBypath()
    {
        data.parent.dataBiding.Speed = data.speedMove;
        int index = 0;

        // Starts at corner 1 because corner 0 is the start position; each WaitUntil re-checks once
        // per frame.
        while (index < paths.corners.Length - 1)
        {
            index++;
            Vector3 pos = paths.corners[index];
            posAim = pos;
            // The captured pos keeps each wait tied to its own corner.
            yield return new WaitUntil(() => CheckReachPos(pos));
        }

        StopAction();
    }

    IEnumerator LoopMove()
    {
        yield return new WaitForSeconds(.05f);
        while (true)
        {
            PlayAnim();
            yield return new WaitForSeconds(.05f);
        }
    }

    private void PlayAnim()
    {
        // Dot products with the soldier's right and forward turn the world direction into a local
        // strafe pair; for example, a corner 45° to the front-right gives about (0.71,0.71).
        Vector3 dir = posAim - data.parent.trans.position;
        dir.Normalize();
        float x = Vector3.Dot(data.parent.trans.right, dir); //left right
        float z = Vector3.Dot(data.parent.trans.forward, dir); //forward back

        Vector2 vec = new Vector2(x, z);
        data.parent.dataBiding.MoveVelocity = vec;

        Vector3 forward = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        forward.Normalize();
        data.parent.trans.forward = forward;
    }

    void StopAction()
    {
        StopCoroutine("MoveBypath");
        data.parent.dataBiding.Speed = 0;

        if (callback != null)
        {
            callback(null);
        }
    }

    /// <summary>
    /// 0.2 units counts as arrival, with height included in the distance.
    /// </summary>
    bool CheckReachPos(Vector3 pos)
    {
        if (Vector3.Distance(data.parent.trans.position, pos) <= 0.2f)
        {
            return true;
        }

        return false;
    }

    private void CurrentSoldier_OnAnimatorMoveDelegate()
    {
        Vector3 newPosition = data.parent.dataBiding.anim.rootPosition;
        // Keeps the agent's height so the soldier follows the navmesh vertically while the
        // animation drives its horizontal position.
        newPosition.y = data.parent.m_Agent.nextPosition.y;
        data.parent.trans.position = newPosition;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }

    private void Update()
        {
            if (paths.corners.Length > 1)
            {
                for (int i = 0; i < paths.corners.Length - 1; i++)
                {
                    Debug.DrawLine(paths.corners[i], paths.corners[i + 1], Color.red);
                }
            }
        }
}
