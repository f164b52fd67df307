/*
 * Chases the target and strikes it in melee once close, while firing on a timer during the
 * approach. DoAction faces the target, hands agent movement over to manual control, releases any
 * held pickup point and starts two coroutines. LoopMove updates the target every 0.05 s and either
 * steers toward it or, within 2.5 units, halts and starts OnAttackMelee; OnFire shoots every 2 s
 * unless a melee swing or reload is under way. The weapon's reload event starts StartAnimReload,
 * which ends the reload after 2.9 s.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class SoldierMachineActionMoveAttackMelee : SoldierActionBase
{
    SoldierMachineActionMoveAttackMeleeData data;
    bool isEnoughDistance = false;
    NavMeshPath paths;
    Vector3 posTarget;
    /// <summary>
    /// Set at the start of a swing and cleared when LoopMove sees the target out of range; OnFire
    /// skips shooting while it is set.
    /// </summary>
    bool isAttackMelee;
    bool isReload;
    Action<object> callback;
    public SoldierMachineActionMoveAttackMelee()
    {

    }

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        this.callback = callback;
        this.data = (SoldierMachineActionMoveAttackMeleeData)dataInput;
        paths = new NavMeshPath();
        // Each reload the weapon raises runs StartAnimReload, which plays the reload and ends it
        // after a delay.
        data.parent.weaponEnemy.reloadEvent += StartAnimReload;
        posTarget = data.parent.TargetPosition;

        // Using the soldier's own height for the target gives a level facing direction with no
        // pitch.
        Vector3 dir = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dir.Normalize();
        data.parent.trans.forward = dir;

        data.parent.m_Agent.autoBraking = false;
        data.parent.m_Agent.updatePosition = false;
        data.parent.m_Agent.updateRotation = false;
        data.parent.m_Agent.Warp(data.parent.trans.position);
        data.parent.OnAnimatorMoveDelegate += OnAnimatorMoveDelegate;
        data.parent.dataBiding.Speed = data.speedMove;

        // Release the held point: in free-fight mode only if this soldier holds it, otherwise
        // always.
        if (data.parent.currentPointPickup != null)
        {
            if (data.parent.isModeFreeFight)
            {
                if (data.parent.currentPointPickup.currentEnemy == data.parent)
                {
                    data.parent.currentPointPickup.currentEnemy = null;
                }
            }
            else
            {
                data.parent.currentPointPickup.currentEnemy = null;
            }
        }

        base.StopCoroutine("LoopMove");
        base.StartCoroutine("LoopMove");

        data.parent.StopShooting();
        base.StopCoroutine("OnFire");
        base.StartCoroutine("OnFire");

        base.DoAction(dataInput, callback);
    }

    public override void KillAction(Action<object> callback)
    {
        base.StopCoroutine("MoveBypath");
        base.KillAction(callback);
    }
    
    IEnumerator LoopMove()
    {
        yield return new WaitForSeconds(0.05f);
        while (true)
        {
            posTarget = data.parent.TargetPosition;
            // Within 2.5 units the soldier halts and swings, then LoopMove waits 1 s so the
            // swing's windup runs before distance is checked again.
            if (Vector3.Distance(data.parent.trans.position, posTarget) <= 2.5f)
            {
                StopAction();
                base.StartCoroutine("OnAttackMelee");
                yield return new WaitForSeconds(1f);
            }
            else
            {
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
        data.parent.m_Agent.SetDestination(posTarget);
        // The agent's next simulated step, measured along the soldier's right and forward axes,
        // becomes the 2D blend value; a step straight ahead gives (0, 1), one to the right gives
        // (1, 0).
        Vector3 worldDisplacement = data.parent.m_Agent.nextPosition - data.parent.trans.position;
        worldDisplacement.Normalize();
        float dotRight = Vector3.Dot(data.parent.trans.right, worldDisplacement);
        float dotForward = Vector3.Dot(data.parent.trans.forward, worldDisplacement);
        Vector2 v = new Vector2(dotRight, dotForward);
        data.parent.dataBiding.MoveVelocity = v;

        Vector3 dir = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dir.Normalize();
        data.parent.trans.forward = dir;
    }

    void StopAction()
    {
        data.parent.dataBiding.Speed = 0;
    }

    IEnumerator OnAttackMelee()
    {
        isAttackMelee = true;
        data.parent.StopShooting();
        data.parent.dataBiding.IsMelee = true;
        yield return new WaitForSeconds(1f);
        // After the 1 s windup the target must still be within 3 units, a little more than the 2.5
        // trigger range; a hit deals 100 damage and ends the chase, a miss restarts LoopMove.
        if (Vector3.Distance(data.parent.trans.position, posTarget) <= 3f)
        {
            // Damage
            if (data.parent.soldierMeleeSFX != null)
            {
                data.parent.soldierAudioSource.PlayOneShot(data.parent.soldierMeleeSFX);
            }
            SingletonMono<PlayerControl>.instance.OnTakeDamage(100, data.parent.trans, true, ()=> { });
            base.StopCoroutine("LoopMove");
        }
        else
        {
            base.StopCoroutine("OnAttackMelee");
            base.StopCoroutine("LoopMove");
            base.StartCoroutine("LoopMove");
        }
    }

    IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0.05f);
        while (true)
        {
            yield return new WaitForSeconds(2f);
            // Each cycle waits 2 s, then fires only when neither swinging nor reloading; aiming is
            // held 2.5 s after the shot, so a firing cycle lasts 4.5 s.
            if (!isAttackMelee && !isReload)
            {
                data.parent.dataBiding.IsAim = true;
                data.parent.dataBiding.IsFire = true;
                data.parent.weaponEnemy.Shooting();
                yield return new WaitForSeconds(2.5f);
                data.parent.dataBiding.IsAim = false;
            }
        }
    }

    public void StartAnimReload()
    {
        if (gameObject.activeSelf)
        {
            data.parent.StopShooting();
            data.parent.dataBiding.IsReload = true;
            StopCoroutine("WaitReload");
            StartCoroutine("WaitReload");
        }
        
    }

    IEnumerator WaitReload()
    {
        // The reload animation runs 2.9 s before the weapon is told the reload has ended.
        yield return new WaitForSeconds(2.9f);
        data.parent.weaponEnemy.EndReload();
    }

    void FixedUpdate()
    {
        
    }

    void OnAnimatorMoveDelegate()
    {
        Vector3 pos = data.parent.dataBiding.anim.rootPosition;
        pos.y = data.parent.m_Agent.nextPosition.y;

        // The body is placed at the agent's simulated nextPosition, so the agent rather than root
        // motion moves the soldier in this action.
        data.parent.trans.position = data.parent.m_Agent.nextPosition;
        data.parent.m_Agent.nextPosition = data.parent.trans.position;
    }
}
