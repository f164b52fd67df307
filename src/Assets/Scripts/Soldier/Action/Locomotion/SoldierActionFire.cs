/*
 * Runs one firing burst: after the data's delay the soldier aims, waits out a sniper alert if it
 * has WeaponSniperAlert, starts shooting and fires in a pattern picked by dataCreateSoldier.id. A
 * reload from the weapon's reloadEvent cuts the burst short and then delivers the completion
 * callback itself, which is why the callback lives in a field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

public class SoldierActionFireData : SoldierActionData
{
    public SoldierRifleControl parent;
}

public class SoldierActionFire: SoldierActionBase
{
    SoldierActionFireData data;
    private bool isRegister;
    private bool isReload;
    private Action<object> callback;
    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionFireData)dataInput;
        this.callback = callback;
        isReload = false;
        // Subscribes to reloadEvent only once per component, so repeated actions do not stack
        // handlers.
        if(isRegister == false)
        {
            data.parent.weaponEnemy.reloadEvent += StartAnimReload;
            isRegister = true;
        }

        data.parent.StopShooting();

        StopCoroutine("OnActionFire");
        StartCoroutine("OnActionFire", callback);
        base.DoAction(dataInput, callback);
    }

    IEnumerator OnActionFire()
    {
        yield return new WaitForSeconds(data.timeDelay);
        data.parent.dataBiding.IsAim = true;
        if(data.parent.GetComponent<WeaponSniperAlert>() != null)
        {
            data.parent.GetComponent<WeaponSniperAlert>().SniperAlert();
            yield return new WaitForSeconds(ConfigManager.configDefault.timeAimSniper);
        }
        data.parent.Shooting();
        switch (data.parent.dataCreateSoldier.id)
        {
            case 1:
                float timeFire = 0;
                // Pattern 1 fires in 0.05 s steps and ends early on a reload or when shooting
                // stops. The time-limit string is parsed invariantly and re-read on every check.
                while (timeFire < float.Parse(ConfigManager.configDefault.GetTimeAttackRandom(), CultureInfo.InvariantCulture) && !isReload && data.parent.isShooting)
                {
                    data.parent.dataBiding.IsFire = true;
                    yield return new WaitForSeconds(0.05f);
                    timeFire += 0.05f;
                }
                break;
            case 2:
                float timeFireShotGun = 0;
                // Pattern 2 fires once per second and does not watch isReload; with <= and a limit
                // of 3, it fires at 1, 2, 3 and 4 seconds.
                while (timeFireShotGun <= float.Parse(ConfigManager.configDefault.GetTimeAttackRandom(), CultureInfo.InvariantCulture) && data.parent.isShooting)
                {
                    yield return new WaitForSeconds(1f);
                    data.parent.dataBiding.IsFire = true;
                    timeFireShotGun++;
                }
                break;
            case 3:
                // Pattern 3 fires once and reports completion here, which is why the final check
                // skips id 3.
                data.parent.dataBiding.IsFire = true;
                yield return new WaitForSeconds(0.3f);
                if (callback != null)
                {
                    callback.Invoke(null);
                }
                break;
        }
        
        data.parent.dataBiding.IsAim = false;
        data.parent.StopShooting();
        // No callback while reloading, because the reload path delivers it instead.
        if (!isReload && data.parent.dataCreateSoldier.id != 3)
        {
            if (callback != null)
            {
                callback.Invoke(null);
            }
        }
    }

    public void StartAnimReload()
    {
        // Ignored while the action object is inactive; in cover, the reload ends at once and
        // completes the action.
        if (gameObject.activeSelf)
        {
            isReload = true;
            if (data.parent.dataCreateSoldier.id != 3)
            {
                if (!data.parent.isInCover)
                {
                    data.parent.StopShooting();
                    data.parent.dataBiding.IsReload = true;
                    StopCoroutine("WaitReload");
                    StartCoroutine("WaitReload");
                }
                else
                {
                    data.parent.weaponEnemy.EndReload();
                    if (callback != null)
                    {
                        callback.Invoke(null);
                    }
                }

            }
            else
            {
                data.parent.StopShooting();
                data.parent.dataBiding.IsReload = true;
                data.parent.weaponEnemy.EndReload();
            }
        }
    }

    IEnumerator WaitReload()
    {
        yield return new WaitForSeconds(2.2f);
        isReload = false;
        // Clearing isReload and then stopping the burst in the same frame keeps the burst from
        // also reporting completion.
        StopCoroutine("OnActionFire");
        data.parent.dataBiding.IsAim = false;
        data.parent.weaponEnemy.EndReload();
        if(callback!= null)
        {
            callback.Invoke(null);
        }
    }
}
