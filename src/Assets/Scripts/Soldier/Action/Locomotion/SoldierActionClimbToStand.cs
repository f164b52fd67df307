/*
 * Plays the climb animation and lets root motion move the soldier, reporting completion after a
 * fixed 1.733 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionClimbToStandData : SoldierActionData
{
    public SoldierRifleControl parent;
}

public class SoldierActionClimbToStand : SoldierActionBase
{
    SoldierActionClimbToStandData data;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionClimbToStandData)dataInput;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        data.parent.dataBiding.Is_Climb = true;
        StopCoroutine("FinishAction");
        StartCoroutine("FinishAction", callback);
        base.DoAction(dataInput, callback);
    }

    /// <summary>
    /// Copies the animator's root position to the transform and into m_Agent.nextPosition, keeping
    /// the agent's position in step with the animation instead of pulling the soldier back.
    /// </summary>
    void OnAnimatorMoveDelegate()
    {
        Vector3 _newRootPosition = data.parent.dataBiding.anim.rootPosition;
        data.parent.trans.position = _newRootPosition;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }

    IEnumerator FinishAction(Action<object> callback)
    {
        yield return new WaitForSeconds(1.733f);
        if (callback != null)
        {
            callback.Invoke(null);
        }
    }
}
