/*
 * Moves a soldier to a pickup point in two phases. The sprint phase follows a NavMesh path with
 * the Sprint animator flag and turns the body toward each corner. Once Update's CheckWalk finds
 * the soldier within 3 units of the destination, isRun flips and the run phase recalculates the
 * path, strafes at SPEED_3 while facing TargetPosition and fires a short burst. Claiming the
 * pickup point works as in the plain move action. Arrival in the run phase invokes the callback at
 * once; a failed initial path invokes it one second after StopAction through Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class SoldierActionSprintData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup pointPickup;
}

public class SoldierActionSprint : SoldierActionBase
{
    private SoldierActionSprintData data;

    private NavMeshPath paths;

    /// <summary>
    /// False during the sprint phase; once true, Update stops its checks and rotation work.
    /// </summary>
    private bool isRun;
    /// <summary>
    /// Chooses Update's rotation: toward the current corner while sprinting, toward the target
    /// otherwise.
    /// </summary>
    private bool isRotate;
    /// <summary>
    /// Ramps from 0 to 1 over a second and then wraps, scaling the turn speed in RotateAimTarget.
    /// </summary>
    private float dampRotate;
    private Quaternion rotateDirection;
    /// <summary>
    /// Degrees per second for the turns; RotateToTarget doubles it.
    /// </summary>
    private float speedRotation = 360;

    private Vector3 posTarget;
    private Vector3 posAim;
    private Action<object> callback;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;
        data = (SoldierActionSprintData)dataInput;
        paths = new NavMeshPath();
        data.parent.isInCover = false;
        data.parent.dataBiding.Side = (int)SIDE.NONE;
        data.parent.dataBiding.Height = (int)HEIGHT_CHARACTER.STAND;
        isRun = false;
        // Aims at the cover anchor when the pickup point has a cover, as in the plain move action.
        posTarget = data.pointPickup.GetPosition();
        if (data.pointPickup.cover != null)
        {
            posTarget = data.pointPickup.cover.transAnchor.position;
        }

        Vector3 dir = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dir.Normalize();

        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        data.parent.m_Agent.Warp(data.parent.trans.position);
        if (data.parent.m_Agent.enabled == true)
        {
            data.parent.m_Agent.CalculatePath(posTarget, paths);
        }

        // Without a complete path, StopAction reports failure after a 1 s delay; Update keeps
        // running with isRun false.
        if (paths.status != NavMeshPathStatus.PathComplete)
        {
            data.parent.isModeFreeFight = false;
            StopAction();
        }
        else
        {
            // Releases the previous point: in free-fight only if this soldier holds it, otherwise
            // unconditionally.
            if (data.parent.currentPointPickup != null)
            {
                if (data.parent.isModeFreeFight == true)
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
            // Takes a free point; if it is held, a free-fight soldier steps aside itself,
            // otherwise the holder is forced to step and this soldier takes over.
            if (data.parent.currentPointPickup.currentEnemy == null)
            {
                data.parent.currentPointPickup.currentEnemy = data.parent;
            }
            else
            {
                if (data.parent.isModeFreeFight == true)
                {
                    data.parent.ForceStep();
                }
                else
                {
                    data.parent.currentPointPickup.currentEnemy.soldierRifleControl.ForceStep();
                    data.parent.currentPointPickup.currentEnemy = data.parent;
                }
            }
            GotoNextPoint();
        }

        base.DoAction(dataInput, callback);
    }

    public override void KillAction(Action<object> callback)
    {
        // Both phases' path coroutines are stopped by name, matching how they are started.
        StopCoroutine("MoveBypath");
        StopCoroutine("MoveBypathRun");
        base.KillAction(callback);
    }

    public void RotateToTarget()
    {
        Vector3 lookPos = posAim - data.parent.trans.position;
        // Guards LookRotation against a zero vector when the soldier stands exactly on the corner.
        if (lookPos != Vector3.zero)
        {
            // Turns at up to 720 degrees per second; at 60 fps that is 12 degrees per frame.
            data.parent.trans.rotation = Quaternion.RotateTowards(data.parent.trans.rotation, Quaternion.LookRotation(lookPos), speedRotation * 2 * Time.deltaTime);
        }
    }

    void GotoNextPoint()
    {
        if (data.parent.m_Agent.enabled == false)
        {
            return;
        }
        // Re-syncs the agent to the transform before planning, since root motion moves the body.
        data.parent.m_Agent.Warp(data.parent.trans.position);
        data.parent.m_Agent.CalculatePath(posTarget, paths);

        if (paths.status == NavMeshPathStatus.PathComplete)
        {
            StopCoroutine("MoveBypath");
            StartCoroutine("MoveBypath");
        }
        else
        {
            Debug.LogError("Null Path Sprint");
        }
    }

    IEnumerator MoveBypath()
    {
        // StartCoroutine runs this up to its first yield at once, so isRotate is already true when
        // DoAction returns.
        isRotate = true;
        data.parent.dataBiding.Sprint = true;
        for (int count = 0; count < paths.corners.Length - 1; count++)
        {
            Vector3 pos = paths.corners[count + 1];
            posAim = pos;
            // The final corner only needs to be within 2 units; earlier corners need 0.5.
            if (count == paths.corners.Length - 2)
            {
                yield return new WaitUntil(() => CheckEndPos(pos));
            }
            else
            {
                yield return new WaitUntil(() => CheckReachPos(pos));
            }
        }
    }

    void StopAction()
    {
        isRotate = false;
        StopCoroutine("MoveBypath");
        data.parent.dataBiding.Sprint = false;
        // The callback fires through WaitCallback one second later rather than immediately.
        Invoke("WaitCallback", 1f);
    }

    void WaitCallback()
    {
        if (callback != null) callback(null);
    }

    bool CheckEndPos(Vector3 pos)
    {
        if (Vector3.Distance(data.parent.trans.position, pos) <= 2f)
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

    void CheckWalk()
    {
        // Within 3 units of the destination the sprint hands over to the run phase; starting that
        // close switches on the first Update.
        if (Vector3.Distance(data.parent.trans.position, posTarget) <= 3f)
        {
            isRun = true;
            GotoNextPointRun();
        }
    }

    private void OnAnimatorMoveDelegate()
    {
        Vector3 position = data.parent.dataBiding.anim.rootPosition;
        // Root motion sets the horizontal position and the agent keeps the height on the NavMesh;
        // the result is written back to the agent.
        position.y = data.parent.m_Agent.nextPosition.y;

        data.parent.trans.position = position;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }

    private void Update()
    {
        // Only during the sprint phase; in the run phase LoopMove's PlayAnim handles facing.
        if (isRun == false)
        {
            CheckWalk();
            if (isRotate == true)
            {
                RotateToTarget();
            }
            else
            {
                RotateAimTarget();
            }

            if (paths.corners.Length > 1)
            {
                for (int count = 0; count < paths.corners.Length - 1; count++)
                {
                    Debug.DrawLine(paths.corners[count], paths.corners[count + 1], Color.red);
                }
            }
        }
    }

    public void RotateAimTarget()
    {
        data.parent.m_Agent.updateRotation = false;
        // dampRotate climbs by the frame time and wraps to 0 past 1, so the turn speed cycles
        // between 0 and 360 degrees per second.
        dampRotate += Time.deltaTime;
        if (dampRotate > 1)
        {
            dampRotate = 0;
        }
        Vector3 dir = data.parent.TargetPosition - data.parent.trans.position;
        dir.Normalize();
        float x = dir.x;
        float z = dir.z;

        // The heading changes only when the horizontal direction is clear enough; a target almost
        // straight above or below keeps the previous heading.
        if (Mathf.Abs(x) > 0.3f || Mathf.Abs(z) > 0.3f)
        {
            // Yaw measured from +Z: a direction of (0.6, 0, 0.8) gives about 36.9 degrees.
            float inputAngle = Mathf.Atan2(x, z) * Mathf.Rad2Deg;
            rotateDirection = Quaternion.AngleAxis(inputAngle, Vector3.up);
        }

        data.parent.trans.rotation = Quaternion.RotateTowards(data.parent.trans.rotation, rotateDirection,
                                                    Time.deltaTime * speedRotation * dampRotate);
    }

    //Move run
    void GotoNextPointRun()
    {
        // Recomputes the path from the current position for the final approach; MoveBypathRun,
        // LoopMove and OnActionFire each restart by name.
        data.parent.m_Agent.Warp(data.parent.trans.position);
        data.parent.m_Agent.CalculatePath(posTarget, paths);

        if (paths.status == NavMeshPathStatus.PathComplete)
        {
            StopCoroutine("MoveBypathRun");
            StartCoroutine("MoveBypathRun");
            StopCoroutine("LoopMove");
            StartCoroutine("LoopMove");
            StopCoroutine("OnActionFire");
            StartCoroutine("OnActionFire");
        }
        else
        {
            Debug.LogError("Null Path Move");
        }
    }

    IEnumerator MoveBypathRun()
    {
        // The run phase walks at SPEED_3 in place of the sprint flag.
        data.parent.dataBiding.Speed = (int)SPEED_ENEMY.SPEED_3;
        for (int count = 0; count < paths.corners.Length - 1; count++)
        {
            Vector3 pos = paths.corners[count + 1];
            posAim = pos;
            yield return new WaitUntil(() => CheckReachPosRun(pos));
        }
        StopActionRun();
    }

    IEnumerator LoopMove()
    {
        yield return new WaitForSeconds(0.05f);

        while (true)
        {
            // Refreshed every 0.05 s; each call starts a new 0.25 s DOTween turn toward the target
            // from the current rotation.
            PlayAnim();

            yield return new WaitForSeconds(0.05f);
        }
    }

    void PlayAnim()
    {
        // Local-space blend vector toward the current corner: x along the soldier's right, y along
        // its forward.
        Vector3 dirTarget = posAim - data.parent.trans.position;
        dirTarget.Normalize();
        float x = Vector3.Dot(data.parent.trans.right, dirTarget);
        float y = Vector3.Dot(data.parent.trans.forward, dirTarget);
        Vector2 dir = new Vector2(x, y);
        data.parent.dataBiding.MoveVelocity = dir;

        Vector3 dirTargetLook = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        data.parent.trans.DORotate(Quaternion.LookRotation(dirTargetLook).eulerAngles, 0.25f).SetEase(Ease.Linear);
    }

    IEnumerator OnActionFire()
    {
        // The burst starts 0.5 s into the run phase.
        yield return new WaitForSeconds(0.5f);
        data.parent.dataBiding.IsAim = true;
        data.parent.weaponEnemy.Shooting();

        switch (data.parent.dataCreateSoldier.id)
        {
            case 1:
                float timeFire = 0;
                // Soldier id 1 keeps the fire flag up for about 0.2 s in 0.05 s steps; other ids
                // only aim briefly.
                while (timeFire < 0.2f)
                {
                    data.parent.dataBiding.IsFire = true;
                    yield return new WaitForSeconds(0.05f);
                    timeFire += 0.05f;
                }
                break;
        }
        data.parent.dataBiding.IsAim = false;
        data.parent.StopShooting();
    }

    void StopActionRun()
    {
        StopCoroutine("MoveBypathRun");
        // Arrival ends the action: the soldier stops, stops shooting and reports at once.
        data.parent.dataBiding.Speed = 0;
        data.parent.StopShooting();
        if (callback != null) callback(null);
    }

    bool CheckReachPosRun(Vector3 pos)
    {
        // Run-phase corners must be within 0.2 units, tighter than the sprint phase's 0.5.
        if (Vector3.Distance(data.parent.trans.position, pos) <= 0.2f)
        {
            return true;
        }
        return false;
    }
}
