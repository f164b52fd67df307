/*
 * Active laser phase: the Shoot trigger and loop sound fire on entry. From 2.15 s it plays the end
 * sound once, drops aim IK and stops the laser every frame. From 4 s it calls FindNewTarget, which
 * enters the next prepare state.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserShootState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCount = 0f;
    
    bool endShoot;

    float timeShoot;

    bool isShootLeft;
    bool isShootTop;

    float randomAttackContinious;

    public override void OnEnter()
    {
        timeCount = 0f;
        timeShoot = 0;
        parent.dataBinding.Shoot = true;
        parent.OnPlaySoundShootLoop();
        endShoot = false;
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        if (timeCount >= 2.15f)
        {
            if (!endShoot)
            {
                parent.OnPlaySoundEndShoot();
                endShoot = true;
            }
            parent.isShootAim = false;
            parent.weaponLaser.StopShooting();
        }
        if (timeCount >= 4f)
        {
            parent.FindNewTarget();
        }
        
    }
}
