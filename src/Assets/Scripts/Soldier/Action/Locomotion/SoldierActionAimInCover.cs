/*
 * Puts a rifle soldier into an aiming-from-cover pose after the data's delay. It picks pose Height
 * and Side from the Cover's flags and the target's side, and reports completion one second after
 * setting In_Aim_Cover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionAimInCoverData : SoldierActionData
{
    public SoldierRifleControl parent;
    public Cover cover;
}

public class SoldierActionAimInCover: SoldierActionBase
{
    SoldierActionAimInCoverData data;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionAimInCoverData)dataInput;
        // Stops an earlier run of this name-started coroutine, so repeated calls restart the
        // timing rather than overlap.
        StopCoroutine("OnAimInCover");
        StartCoroutine("OnAimInCover", callback);
        base.DoAction(dataInput, callback);
    }

    IEnumerator OnAimInCover(Action<object> callback)
    {
        yield return new WaitForSeconds(data.timeDelay);
        data.parent.dataBiding.IsAim = true;
        // Crouch covers that allow forward attack get fixed values. Other crouch covers set Height
        // 1 and pick a side, and standing covers only pick a side.
        if (data.cover.crouch)
        {
            if (data.cover.isForwardAttack)
            {
                data.parent.dataBiding.Side = 3;
                data.parent.dataBiding.Height = 2;
            }
            else
            {
                data.parent.dataBiding.Height = 1;
                CheckLeftRight();
            }
        }
        else
        {
            CheckLeftRight();
        }
        data.parent.dataBiding.In_Aim_Cover = true;
        yield return new WaitForSeconds(1f);
        if (callback != null)
        {
            callback.Invoke(null);
        }
    }

    public void CheckLeftRight()
    {
        if(data.cover.onlyLeft)
        {
            data.parent.dataBiding.Side = 2;
        }
        else if(data.cover.onlyRight)
        {
            data.parent.dataBiding.Side = 1;
        }
        else if(!data.cover.onlyLeft && !data.cover.onlyRight)
        {
            // A positive dot with the soldier's right axis means the target lies to its right,
            // which gives Side 2; zero or left gives 1.
            if (Vector3.Dot(data.parent.trans.right, (data.parent.TargetPosition - data.parent.trans.position).normalized) > 0)
            {
                data.parent.dataBiding.Side = 2;
            }
            else if (Vector3.Dot(data.parent.trans.right, (data.parent.TargetPosition - data.parent.trans.position).normalized) <= 0)
            {
                data.parent.dataBiding.Side = 1;
            }
        }
        
    }
}
