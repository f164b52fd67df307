/*
 * Runs a helicopter attack step as a coroutine that works through a list of attack entries. For
 * each entry it waits that entry's delay, fires the transporter weapon, turns on helicopter aim,
 * then waits the configured attack time. With isAttackLoop set, the list restarts forever, and
 * only the next DoAction's StopCoroutine ends it. Otherwise it stops the weapon, resumes the
 * flight path and reports completion through the callback. When isStop is set, the callback waits
 * for the drop step's isDoneDropSoldier flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TransporterHelicopterActionAttackData : TransporterActionData
{
    public int pointAction;

    public List<EnemyAttackData> listSoldierAttack;

}
public class TransporterHelicopterActionAttack : TransporterActionBase
{
    private TransporterHelicopterActionAttackData data;

    private bool isRegister;

    private Action<System.Object> callback;

    public override void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {
        data = (TransporterHelicopterActionAttackData)dataInput;

        if (!isRegister)
        {
            isRegister = true;
        }

        this.callback = callback;

        if (data.isStop)
        {
            data.parent.transporterHelicopterControl.helicopterControl.Stop();
        }

        // Restarting by name cancels an attack sequence already running on this component before
        // the new data is used.
        StopCoroutine("OnAttack");
        StartCoroutine("OnAttack");

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnAttack()
    {
        int countAttack = 0;
        // An empty list skips the loop entirely, so the weapon stops and the callback runs at
        // once.
        while (countAttack < data.listSoldierAttack.Count)
        {
            countAttack++;
            // An RPG entry shows the sniper warning before its delay, so the player is warned
            // ahead of the shot.
            if (data.listSoldierAttack[countAttack - 1].attackType == EnemyShootType.RPG)
            {
                SingletonMono<UIIngame>.instance.WarningSniper();
            }
            yield return new WaitForSeconds(data.listSoldierAttack[countAttack - 1].timeDelay);
            data.parent.weaponTransporter.Attack(data.listSoldierAttack[countAttack - 1].attackType);
            data.parent.transporterHelicopterControl.helicopterControl.IsAim = true;

            yield return new WaitForSeconds(ConfigManager.configDefault.timeHelicopterAttack);
            // Resetting to 0 after the last entry restarts the list, so with isAttackLoop this
            // loop never exits by itself.
            if (data.isAttackLoop && countAttack >= data.listSoldierAttack.Count)
            {
                countAttack = 0;
            }
        }
        data.parent.weaponTransporter.StopAttack();
        data.parent.transporterHelicopterControl.helicopterControl.Resume();
        if (data.isStop)
        {
            if (data.parent.isDoneDropSoldier)
            {
                data.parent.transporterHelicopterControl.helicopterControl.Resume();
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
                // While soldiers are still dropping, completion is held back until the drop step
                // sets isDoneDropSoldier.
                yield return new WaitUntil(() => data.parent.isDoneDropSoldier);
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
        else
        {
            if (callback != null)
            {
                callback(null);
            }
        }
    }
}
