/*
 * Leaves aim-in-cover at once by setting Out_Aim_Cover and stopping the weapon and aim, then
 * reports completion after a fixed 1.633 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionAimOutCoverData : SoldierActionData
{
    public SoldierRifleControl parent;
}

public class SoldierActionAimOutCover : SoldierActionBase
{
    SoldierActionAimOutCoverData data;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionAimOutCoverData)dataInput;
        data.parent.dataBiding.Out_Aim_Cover = true;
        data.parent.weaponEnemy.StopShooting();
        data.parent.dataBiding.IsAim = false;
        // Restarting by name keeps only one pending completion timer when the action is repeated.
        StopCoroutine("OnAimOutCover");
        StartCoroutine("OnAimOutCover", callback);
        base.DoAction(dataInput, callback);
    }

    IEnumerator OnAimOutCover(Action<object> callback)
    {
        yield return new WaitForSeconds(1.633f);
        if (callback != null)
        {
            callback.Invoke(null);
        }
    }
}
