/*
 * Runs a Humvee attack step as a coroutine. For each entry it waits that entry's delay, starts the
 * weapon and aim, then plays shoot animations in 0.2-second ticks before stopping the weapon.
 * isDoneAttackStay is false while the attack runs, and the drop and stop steps check it before
 * resuming. Completion follows the helicopter attack's rules: with isStop set, it waits for
 * isDoneDropSoldier before the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TransporterActionAttackData : TransporterActionData
{
    public int pointAction;

    public List<EnemyAttackData> listSoldierAttack;

}
public class TransporterActionAttack : TransporterActionBase
{
    private TransporterActionAttackData data;

    private Action<System.Object> callback;

    public override void DoAction(TransporterActionData dataInput, Action<System.Object> callback)
    {
        data = (TransporterActionAttackData)dataInput;
        this.callback = callback;

        if (data.isStop)
        {
            data.parent.transporterHumveeControl.humveeControl.Stop();
        }

        // Cleared here so the drop and stop steps will not resume the Humvee while this attack is
        // still firing.
        data.parent.isDoneAttackStay = false;

        StopCoroutine("OnAttack");
        StartCoroutine("OnAttack");

        base.DoAction(dataInput, callback);

    }

    IEnumerator OnAttack()
    {
        int countAttack = 0;
        while (countAttack < data.listSoldierAttack.Count)
        {
            countAttack++;
            yield return new WaitForSeconds(data.listSoldierAttack[countAttack - 1].timeDelay);
            data.parent.weaponTransporter.Attack(data.listSoldierAttack[countAttack - 1].attackType);

            data.parent.transporterHumveeControl.humveeControl.IsAim = true;

            float timeFire = 0f;
            // A new random limit is drawn on every check, so a burst ends after roughly five to
            // eight 0.2-second ticks, or 1 to 1.6 seconds.
            while (timeFire < UnityEngine.Random.Range(1f, 1.5f))
            {
                data.parent.transporterHumveeControl.PlayAnimShoot();
                yield return new WaitForSeconds(0.2f);
                timeFire += 0.2f;
            }
            data.parent.weaponTransporter.StopAttack();

            if (data.isAttackLoop && countAttack >= data.listSoldierAttack.Count)
            {
                countAttack = 0;
            }
        }

        // Marks the attack as done before the completion branch, so a drop or stop step finishing
        // later can resume the vehicle.
        data.parent.isDoneAttackStay = true;
        if (data.isStop)
        {
            if (data.parent.isDoneDropSoldier)
            {
                data.parent.transporterHumveeControl.humveeControl.Resume();
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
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
