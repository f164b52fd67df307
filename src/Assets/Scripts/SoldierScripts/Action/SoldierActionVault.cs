/*
 * Runs a vault: it hooks the parent's animator-move callback so the transform and the NavMesh
 * agent follow the animation's root motion, and sets the cover and side flags. A coroutine then
 * sets the vault flag after 0.9 seconds and calls the callback with null two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SoldierActionVault : SoldierActionBase
{
    SoldierActionVaultData data;
    
    public override void DoAction(SoldierActionData dataInput, System.Action<object> callback)
    {
        data = (SoldierActionVaultData)dataInput;
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        data.parent.dataBiding.In_Aim_Cover = true;
        data.parent.dataBiding.Side = 3;
        // Stopping the timer by name first means a repeated call restarts it, so only one timer is
        // running at a time.
        StopCoroutine("FinishAction");
        StartCoroutine("FinishAction", callback);
        base.DoAction(dataInput, callback);
    }



    IEnumerator FinishAction(System.Action<object> callback)
    {
        yield return new WaitForSeconds(0.9f);
        data.parent.dataBiding.Is_Vault = true;
        yield return new WaitForSeconds(2);
        if(callback != null)
        {
            callback(null);
        }

    }

    void OnAnimatorMoveDelegate()
    {
        Vector3 vel = data.parent.dataBiding.anim.rootPosition;
        data.parent.trans.position = vel;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }
}
