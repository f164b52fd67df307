/*
 * Holds a Humvee in place for a timed pause. It clears isDoneDropSoldier, stops the vehicle if
 * isStop is set, and sets the flag again after four seconds. It resumes only for a non-looping
 * step whose attack has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TransporterActionStopData : TransporterActionData
{



}
public class TransporterActionStop : TransporterActionBase
{
    private TransporterActionStopData data;

    private bool isRegister;

    public override void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {
        data = (TransporterActionStopData)dataInput;

        if (!isRegister)
        {
            isRegister = true;
        }
        data.parent.isDoneDropSoldier = false;
        if (data.isStop)
        {
            data.parent.transporterHumveeControl.humveeControl.Stop();
        }

        // Despite its name, this coroutine drops no soldiers: it only waits four seconds and
        // updates the shared flags.
        StopCoroutine("OnDrop");
        StartCoroutine("OnDrop");

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnDrop()
    {
        yield return new WaitForSeconds(4f);
        data.parent.isDoneDropSoldier = true;

        // The resume follows the same rule as the drop step, so a running attack keeps the vehicle
        // stopped until it completes.
        if (data.isStop && !data.isAttackLoop)
        {
            if (data.parent.isDoneAttackStay)
            {
                data.parent.transporterHumveeControl.humveeControl.Resume();
            }

        }
    }
}
