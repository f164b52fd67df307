/*
 * Chases the soldier's TargetPosition with NavMesh steering and lands a melee hit on the player
 * once close enough, while firing a burst when the action starts. LoopMove re-reads the target
 * every 0.05 s: farther than 2.5 units it steers with SetDestination and PlayAnim, and inside that
 * range it hands over to OnAttackMelee. OnActionFire runs once from DoAction; its id-1 fire loop
 * ends early when the weapon's reload event sets isReload through StartAnimReload. On each
 * animator move the transform follows the agent's simulated nextPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SoldierActionMoveAttackMeleeData : SoldierActionData
{
    public SoldierRifleControl parent;
    public Vector3 posTarget;
    public int speedMove;
}

public class SoldierActionMoveAttackMelee : SoldierActionBase
{
    private SoldierActionMoveAttackMeleeData data;

    /// <summary>
    /// Not read by any method in this class.
    /// </summary>
    private bool isEnoughDistance;

    private Vector3 posTarget;
    /// <summary>
    /// Raised when a melee strike starts and cleared when the chase resumes; OnActionFire skips
    /// firing while it is set.
    /// </summary>
    private bool isAttackMelee;

    private Action<object> callback;

    /// <summary>
    /// Set during the 2.2 s reload window; it ends the id-1 fire loop in OnActionFire.
    /// </summary>
    private bool isReload;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;

        data = (SoldierActionMoveAttackMeleeData)dataInput;
        // Reload events from the weapon now reach StartAnimReload, which pauses firing.
        data.parent.weaponEnemy.reloadEvent += StartAnimReload;

        posTarget = data.parent.TargetPosition;
        Vector3 dir = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dir.Normalize();
        data.parent.trans.forward = dir;

        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.m_Agent.Warp(data.parent.trans.position);
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        data.parent.dataBiding.Speed = data.speedMove;

        // Restarted by name so only one chase loop runs.
        StopCoroutine("LoopMove");
        StartCoroutine("LoopMove");

        // Clears any earlier shooting before the new fire burst starts.
        data.parent.StopShooting();
        StopCoroutine("OnActionFire");
        StartCoroutine("OnActionFire");

        base.DoAction(dataInput, callback);
    }

    public override void KillAction(Action<object> callback)
    {
        base.KillAction(callback);
    }

    IEnumerator LoopMove()
    {
        yield return new WaitForSeconds(0.05f);

        while (true)
        {
            posTarget = data.parent.TargetPosition;
            // The target is re-read every tick, so the chase follows a moving target; inside 2.5
            // units the soldier halts and a strike starts.
            if (Vector3.Distance(data.parent.trans.position, posTarget) <= 2.5f)
            {
                StopAction();
                StartCoroutine("OnAttackMelee");
                // The extra 1 s pause, plus the 0.05 s below, spaces out repeated strike attempts
                // while in range.
                yield return new WaitForSeconds(1f);
            }
            else
            {
                // Out of range, the melee state is cleared so firing and the walk blend can
                // resume.
                data.parent.dataBiding.IsMelee = false;
                isAttackMelee = false;
                PlayAnim();
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    void PlayAnim()
    {
        data.parent.dataBiding.Speed = data.speedMove;
        if (data.parent.m_Agent.enabled == true)
        {
            // Only the destination is set; with updatePosition off the agent just advances its
            // simulated nextPosition.
            data.parent.m_Agent.SetDestination(posTarget);
        }
        // The step from the body to the agent's simulated position gives the steering direction,
        // projected onto local right/forward for the blend vector.
        Vector3 dirTarget = data.parent.m_Agent.nextPosition - data.parent.trans.position;
        dirTarget.Normalize();
        float x = Vector3.Dot(data.parent.trans.right, dirTarget);
        float y = Vector3.Dot(data.parent.trans.forward, dirTarget);
        Vector2 dir = new Vector2(x, y);
        data.parent.dataBiding.MoveVelocity = dir;

        Vector3 dirTargetLook = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dirTargetLook.Normalize();
        data.parent.trans.forward = dirTargetLook;
    }

    void StopAction()
    {
        // Only zeroes the speed; unlike the other move actions it does not invoke the callback.
        data.parent.dataBiding.Speed = 0;
    }

    IEnumerator OnAttackMelee()
    {
        // The strike lands 0.5 s after being triggered.
        yield return new WaitForSeconds(0.5f);
        isAttackMelee = true;
        data.parent.dataBiding.IsMelee = true;

        // The hit allows 3 units, more than the 2.5 units that triggered it, so a target that
        // stepped back up to 0.5 units is still hit.
        if (Vector3.Distance(data.parent.trans.position, data.parent.TargetPosition) <= 3f)
        {
            if (data.parent.soldierMeleeSFX != null)
            {
                data.parent.soldierAudioSource.PlayOneShot(data.parent.soldierMeleeSFX);
            }
            // Deals 100 damage to the player singleton with this soldier's transform as the source
            // and an empty completion callback, then stops the chase for good.
            SingletonMono<PlayerControl>.instance.OnTakeDamage(100, data.parent.trans, true, () => { });
            StopCoroutine("LoopMove");
        }
        else
        {
            // Target escaped: the chase loop is restarted so the soldier closes in again.
            StopCoroutine("OnAttackMelee");
            StopCoroutine("LoopMove");
            StartCoroutine("LoopMove");
        }
    }

    IEnumerator OnActionFire()
    {
        // Read only once at start; a melee strike that begins later does not interrupt the burst.
        if (isAttackMelee == false)
        {
            data.parent.dataBiding.IsAim = true;
            data.parent.weaponEnemy.Shooting();

            // Burst length depends on the soldier type id; other ids skip straight to clearing the
            // aim.
            switch (data.parent.dataCreateSoldier.id)
            {
                case 1:
                    float timeFire = 0;
                    // The limit is re-read and parsed on every check with the invariant culture,
                    // so a '.' decimal separator parses regardless of locale; a reload ends the
                    // loop early.
                    while (timeFire < float.Parse(ConfigManager.configDefault.GetTimeAttackRandom(), CultureInfo.InvariantCulture) && isReload == false)
                    {
                        data.parent.dataBiding.IsFire = true;
                        yield return new WaitForSeconds(0.05f);
                        timeFire += 0.05f;
                    }
                    break;

                case 2:
                    float timeFireShotGun = 0;
                    // One shot per second while the counter is within the limit: with a limit of
                    // 2.5 the counter runs 0, 1, 2, giving three shots over 3 s; reloads do not
                    // end this loop.
                    while (timeFireShotGun <= float.Parse(ConfigManager.configDefault.GetTimeAttackRandom(), CultureInfo.InvariantCulture))
                    {
                        yield return new WaitForSeconds(1);
                        data.parent.dataBiding.IsFire = true;
                        timeFireShotGun++;
                    }
                    break;
            }
            data.parent.dataBiding.IsAim = false;
            data.parent.StopShooting();
        }
    }

    public void StartAnimReload()
    {
        // Reload events arriving while the GameObject is inactive are ignored.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        isReload = true;
        data.parent.StopShooting();
        data.parent.dataBiding.IsReload = true;
        // Restarting the wait means repeated reload events extend the window instead of stacking.
        StopCoroutine("WaitReload");
        StartCoroutine("WaitReload");
    }

    private IEnumerator WaitReload()
    {
        // After 2.2 s firing may resume and the weapon is told the reload finished.
        yield return new WaitForSeconds(2.2f);
        isReload = false;
        data.parent.weaponEnemy.EndReload();
    }

    private void FixedUpdate()
    {
    }

    private void OnAnimatorMoveDelegate()
    {
        Vector3 position = data.parent.dataBiding.anim.rootPosition;
        position.y = data.parent.m_Agent.nextPosition.y;
        // The transform takes the agent's simulated position, so the agent's steering, not root
        // motion, decides where the soldier goes.
        data.parent.trans.position = data.parent.m_Agent.nextPosition;

        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }
}
