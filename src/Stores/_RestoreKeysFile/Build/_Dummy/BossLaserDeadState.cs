/*
 * Runs the death sequence by time since entry. OnEnter drops aim IK, hides the HP canvas and
 * barrel, stops the laser and fires Dead. OnUpdate plays the call sound at 1 s, shows the death
 * particles from 4.25 s and plays the death sound at 5.2 s. At 8.7 s it hides the particles and
 * calls OnDead(3) once.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserDeadState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCountWaitDead = 0f;

    bool isDead;
    bool isDying;

    bool startDead;

    public override void OnEnter()
    {
        parent.aimIKRightHand.solver.IKPositionWeight = 0f;

        parent.transCanvas.gameObject.SetActive(false);
        parent.weaponLaser.StopShooting();
        parent.goBarrel.SetActive(false);
        parent.dataBinding.Dead = true;

        
    }

    public override void OnUpdate()
    {
        timeCountWaitDead += Time.deltaTime;
        if (timeCountWaitDead >= 1f && !startDead)
        {
            parent.PlayCallSFX();
            startDead = true;
        }
        if(timeCountWaitDead >= 4.25f)
        {
            parent.PlayDeadParticlesFX();
        }
        if (timeCountWaitDead >= 5.2f && !isDying)
        {
            parent.PlayDeadSFX();

            isDying = true;
        }
        if (timeCountWaitDead >= 8.7f && !isDead)
        {
            parent.OffDeadParticlesFX();
            isDead = true;
            parent.OnDead(3f);
        }
    }
}
