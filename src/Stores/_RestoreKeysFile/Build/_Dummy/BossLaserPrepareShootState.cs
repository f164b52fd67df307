/*
 * Wind-up before a laser shot, timed from entry. The StartShooting trigger and throw sound fire on
 * entry, and aim IK turns on from 1.5 s. At 2.2 s the laser starts with its start and loop sounds,
 * and at 4 s control passes to shootState.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserPrepareShootState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCount = 0f;
    bool isCharge;
    bool isShooting;
    bool startShoot;

    public override void OnEnter()
    {
        timeCount = 0f;
        startShoot = false;
        parent.dataBinding.StartShooting = true;
        parent.PlayThrowClip();
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        if (timeCount >= 1.5f)
        {
            parent.isShootAim = true;
        }
        if (timeCount >= 2.2f && !startShoot)
        {
            parent.weaponLaser.Shooting();
            parent.OnPlaySoundStartShoot();
            startShoot = true;
        }
        if (timeCount >= 2.2f && !isShooting)
        {
            parent.OnPlaySoundShootLoop();
            
            isShooting = true;
        }
        if (timeCount >= 4f)
        {
            parent.GoToState(parent.shootState);
        }
    }
}
