/*
 * Drops soldiers from a helicopter, optionally pausing its flight first. The coroutine waits one
 * second, calls OnDropSoldier, and waits three more seconds. It then sets isDoneDropSoldier, the
 * flag the attack step waits on, and resumes flight only for a stopping, non-looping step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TransporterHelicopterActionDropData : TransporterActionData
{


}
public class TransporterHelicopterActionDrop : TransporterActionBase
{
    private TransporterHelicopterActionDropData data;

    private bool isRegister;

    public override void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {
        data = (TransporterHelicopterActionDropData)dataInput;

        if (!isRegister)
        {
            isRegister = true;
        }
        // Clearing the flag first makes an attack step that is waiting on it hold until this drop
        // finishes.
        data.parent.isDoneDropSoldier = false;
        if (data.isStop)
        {
            data.parent.transporterHelicopterControl.helicopterControl.Stop();
        }

        StopCoroutine("OnDrop");
        StartCoroutine("OnDrop");

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnDrop()
    {
        yield return new WaitForSeconds(1f);
        data.parent.OnDropSoldier();

        yield return new WaitForSeconds(3f);
        data.parent.isDoneDropSoldier = true;

        // A looping attack keeps the helicopter paused, so flight resumes here only when no attack
        // loop is set.
        if (data.isStop && !data.isAttackLoop)
        {
            data.parent.transporterHelicopterControl.helicopterControl.Resume();
        }
    }
}
