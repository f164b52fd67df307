/*
 * Starts the grenade animation, spawns a grenade aimed at the player's feet 0.3 seconds later, and
 * reports completion at two seconds; both timers restart if the action is repeated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierActionGrenadeData : SoldierActionData
{
    public SoldierRifleControl parent;
}

public class SoldierActionGrenade : SoldierActionBase
{
    SoldierActionGrenadeData data;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionGrenadeData)dataInput;
        data.parent.dataBiding.IsGrenade = true;
        StopCoroutine("OnActionGrenade");
        StartCoroutine("OnActionGrenade", callback);
        StopCoroutine("WaitThrowGrenade");
        StartCoroutine("WaitThrowGrenade");
        base.DoAction(dataInput, callback);
    }

    IEnumerator OnActionGrenade(Action<object> callback)
    {
        yield return new WaitForSeconds(2f);
        if (callback != null)
        {
            callback.Invoke(null);
        }
    }

    IEnumerator WaitThrowGrenade()
    {
        yield return new WaitForSeconds(0.3f);
        ThrowGrenade();
    }

    void ThrowGrenade()
    {
        // The target is read at throw time, so it follows where the player is 0.3 s after the
        // action began.
        data.parent.enemyThrowGrenade.OnSpawnGrenade(PlayerControl.instance.GetPlayerPosFoot());
    }
}
