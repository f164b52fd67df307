/*
 * Stores its data and reports completion after a fixed two seconds; it sets no animator values
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionCrouchMoveAroundPointData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup pointPickup;
    public int speedMove;
}

public class SoldierActionCrouchMoveAroundPoint : SoldierActionBase
{
    SoldierActionCrouchMoveAroundPointData data;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionCrouchMoveAroundPointData)dataInput;

        // Stopping the name-started coroutine first means a repeated call resets the two-second
        // timer instead of running two timers.
        StopCoroutine("FinishAction");
        StartCoroutine("FinishAction", callback);
        base.DoAction(dataInput, callback);
    }

    IEnumerator FinishAction(Action<object> callback)
    {
        yield return new WaitForSeconds(2f);
        if (callback != null)
        {
            callback.Invoke(null);
        }
    }
}
