/*
 * Drops soldiers from a Humvee. It waits one second, calls OnDropSoldier, waits one more second,
 * then sets isDoneDropSoldier. It resumes the vehicle only for a stopping, non-looping step whose
 * attack has already finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TransporterActionDropData : TransporterActionData
{



}
public class TransporterActionDrop : TransporterActionBase
{
    private TransporterActionDropData data;

    private bool isRegister;

    /// <summary>
    /// Set when the drop coroutine starts and cleared on resume. While it is set, a repeated
    /// DoAction skips the Stop call.
    /// </summary>
    private bool isDropped;

    public override void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {
        data = (TransporterActionDropData)dataInput;

        if (!isRegister)
        {
            isRegister = true;
        }

        data.parent.isDoneDropSoldier = false;

        if (!isDropped)
        {
            if (data.isStop)
            {
                data.parent.transporterHumveeControl.humveeControl.Stop();
            }
        }

        StopCoroutine("OnDrop");
        StartCoroutine("OnDrop");

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnDrop()
    {
        isDropped = true;

        yield return new WaitForSeconds(1f);
        data.parent.OnDropSoldier();

        yield return new WaitForSeconds(1f);
        data.parent.isDoneDropSoldier = true;

        if (data.isStop && !data.isAttackLoop)
        {
            // If the attack is still running, resuming is left to the attack step, which checks
            // isDoneDropSoldier.
            if (data.parent.isDoneAttackStay)
            {
                isDropped = false;
                data.parent.transporterHumveeControl.humveeControl.Resume();
            }

        }
    }
}
