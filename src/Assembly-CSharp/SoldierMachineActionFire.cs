/*
 * Runs a timed firing sequence for a soldier machine. After the data's delay it raises aim, fires
 * a short or long burst, lowers aim and calls back. A reload event from the weapon interrupts
 * this: WaitReload stops the sequence, ends the reload after 2.9 seconds and delivers the callback
 * in its place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SoldierMachineActionFireData : SoldierActionData
{
    public SoldierMachineControl parent;
    public bool isFireLong;
}

public class SoldierMachineActionFire : SoldierActionBase
{
    SoldierMachineActionFireData data;

    /// <summary>
    /// Guards the reload subscription so that repeated DoAction calls add the handler only once.
    /// </summary>
    bool isRegister = false;

    /// <summary>
    /// While this is true, the fire sequence holds back its callback so that WaitReload reports
    /// completion.
    /// </summary>
    bool isReload = false;

    /// <summary>
    /// Kept so that WaitReload can report completion.
    /// </summary>
    Action<object> callback;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierMachineActionFireData)dataInput;
        this.callback = callback;
        if (!isRegister)
        {
            data.parent.weaponEnemy.reloadEvent += StartAnimReload;
            isRegister = true;
        }

        data.parent.StopShooting();
        StopCoroutine("OnActionFire");
        StartCoroutine("OnActionFire", callback);

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnActionFire(Action<object> callback)
    {
        yield return new WaitForSeconds(data.timeDelay);

        data.parent.dataBiding.IsAim = true;
        // Short burst: fire trigger, 2.5 s of shooting, then 1 s to settle, which is 3.5 s after
        // the delay. Long burst: 0.4 s wind-up, 6 s of shooting, then 1 s to settle.
        if (!data.isFireLong)
        {
            data.parent.dataBiding.IsFire = true;
            data.parent.Shooting();
            yield return new WaitForSeconds(2.5f);
            data.parent.dataBiding.IsAim = false;
            data.parent.StopShooting();
            yield return new WaitForSeconds(1f);
            if (!isReload)
            {
                if (callback != null)
                {
                    callback(null);
                }

            }
        }
        else
        {
            data.parent.dataBiding.IsFireLong = true;
            yield return new WaitForSeconds(0.4f);
            data.parent.Shooting();
            yield return new WaitForSeconds(6f);
            data.parent.dataBiding.IsAim = false;
            data.parent.StopShooting();
            yield return new WaitForSeconds(1f);
            if (!isReload)
            {
                if (callback != null)
                {
                    callback(null);
                }

            }
        }
    }

    public void StartAnimReload()
    {
        // Unity cannot start a coroutine on an inactive object, so reloads are ignored while the
        // object is inactive.
        if (gameObject.activeSelf)
        {

            isReload = true;
            data.parent.StopShooting();
            data.parent.dataBiding.IsReload = true;
            StopCoroutine("WaitReload");
            StartCoroutine("WaitReload");
        }
    }

    IEnumerator WaitReload()
    {
        yield return new WaitForSeconds(2.9f);
        data.parent.weaponEnemy.EndReload();
        isReload = false;
        // Stops the fire sequence so it cannot send a second callback.
        StopCoroutine("OnActionFire");
        data.parent.dataBiding.IsAim = false;
        if (callback != null)
        {
            callback(null);
        }
    }
}
