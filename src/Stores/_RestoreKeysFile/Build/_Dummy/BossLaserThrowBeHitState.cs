/*
 * Reaction to the shield breaking: clears isBarrelExploded so later hits are scaled again, stops
 * boss audio, fires ThrowBeHit, hides the barrel and plays the call sound; after 4.5 s it calls
 * FindNewTarget.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserThrowBeHitState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCount = 0f;

    public override void OnEnter()
    {
        parent.isBarrelExploded = false;
        parent.StopAllSFX();
        parent.dataBinding.ThrowBeHit = true;
        
        timeCount = 0f;
        parent.goBarrel.SetActive(false);
        parent.PlayCallSFX();
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        if (timeCount >= 4.5f)
        {
            parent.FindNewTarget();
        }
    }
}
