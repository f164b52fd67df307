/*
 * Wind-up before a barrel throw. OnEnter parks the hand barrel 5 units down, resets the shield and
 * step flags, and works out a flat facing toward barrelPickPosition. OnUpdate fires StartThrowing
 * on its first frame and lifts the barrel with a 0.1 s tween at 4.25 s. After that tween completes
 * and 6.7 s plus timeWaitToThrow have passed, it moves to throwState.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class BossLaserPrepareThrowState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;

    float timeCount = 0f;

    bool isThrow;

    Vector3 barrelPickDir;

    Quaternion rotateQuaternion;

    bool isPickBarrel = false;

    float dotRotate;

    bool isBarrelUp;

    bool pickedBarrel = false;

    Tweener tweenBarrel;

    public override void OnEnter()
    {
        parent.goBarrel.transform.localPosition = new Vector3(0, -5f, 0f);
        isBarrelUp = false;
        isThrow = false;
        isPickBarrel = false;
        pickedBarrel = false;
        timeCount = 0f;
        parent.barrelShield.Setup();
        barrelPickDir = parent.barrelPickPosition.position - parent.parentPosition.position;
        barrelPickDir.y = 0f;
        barrelPickDir.Normalize();

        rotateQuaternion = Quaternion.LookRotation(barrelPickDir, parent.parentPosition.up);
        parent.PlayThrowClip();
    }

    public override void OnUpdate()
    {
        timeCount += Time.deltaTime;
        if(timeCount >= 0f && !isThrow)
        {
            parent.dataBinding.StartThrowing = true;
            isThrow = true;
        }

        if (timeCount >= 4.25f && !isBarrelUp)
        {
            parent.goBarrel.gameObject.SetActive(true);
            parent.PlayGetBarrelClip();
            parent.goBarrel.transform.DOLocalMoveY(-1.5f, .1f).SetEase(Ease.InQuad).OnStart(() =>
            {
                isBarrelUp = true;
            }).OnComplete(() => {
                pickedBarrel = true;
            });
        }
        // E.g. with timeWaitToThrow 1 the throw starts at 7.7 s, and only after the lift tween has
        // completed.
        if (timeCount >= 6.7f + parent.timeWaitToThrow && pickedBarrel)
        {
            parent.GoToState(parent.throwState);
        }
    }

    /// <summary>
    /// Turns parentPosition toward the pick direction at 200 degrees per second; at a dot of 0.9999
    /// or more it fires StartThrowing and sets isPickBarrel.
    /// </summary>
    void RotatePickBarrel()
    {
        parent.parentPosition.rotation = Quaternion.RotateTowards(parent.parentPosition.rotation, rotateQuaternion, 200f * Time.deltaTime);
        dotRotate = Vector3.Dot(barrelPickDir.normalized, parent.parentPosition.forward);

        if (dotRotate >= 0.9999f)
        {
            parent.dataBinding.StartThrowing = true;
            isPickBarrel = true;
        }
    }

    public override void OnExit()
    {
    }
}
