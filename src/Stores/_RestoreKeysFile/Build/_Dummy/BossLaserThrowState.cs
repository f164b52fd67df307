/*
 * Release phase of a throw: fires the Throw trigger on entry. At 0.5 s it hides the hand barrel
 * and launches a thrown one once through ThrowBarrel. After 3 s it calls FindNewTarget to choose
 * the next attack.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserThrowState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCount = 0f;
    bool isThrow = false;

    public override void OnEnter()
    {
        timeCount = 0f;
        isThrow = false;
        parent.dataBinding.Throw = true;
    }
    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        if (timeCount >= 0.5f && !isThrow)
        {
            isThrow = true;
            parent.goBarrel.SetActive(false);
            parent.ThrowBarrel();
        }
        if (timeCount > 3f && isThrow)
        {
            parent.FindNewTarget();
        }
    }

    public override void OnExit()
    {
    }
}
