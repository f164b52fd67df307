/*
 * Idle state that sets the Idle animator bool, silences boss audio, stops the laser and hides the
 * barrel; it draws a 2 to 4 s idle time, but its OnUpdate makes no transition.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserIdleState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeIdle;
    float timeCount;
    bool isFindNewTarget;

    public override void OnEnter()
    {
        isFindNewTarget = false;
        parent.dataBinding.Idle = true;
        parent.StopAllSFX();
        parent.weaponLaser.StopShooting();
        parent.goBarrel.gameObject.SetActive(false);
        timeIdle = parent.GetTimeIdle();
        timeCount = 0f;
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
    }
}
