/*
 * Puts a soldier into cover: it marks the soldier as in cover, turns the body to the cover's
 * forward direction over 0.25 s with DOTween, and 0.2 s later sets the cover animator flag, the
 * height from the cover's crouch setting and the peek side. The callback is invoked about 1.633 s
 * after that, roughly 1.83 s after DoAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SoldierActionSnapToCoverData : SoldierActionData
{
    public SoldierRifleControl parent;
    public Cover cover;
}

public class SoldierActionSnapToCover : SoldierActionBase
{
    private SoldierActionSnapToCoverData data;

    public override void DoAction(SoldierActionData dataInput, Action<object> callback)
    {
        data = (SoldierActionSnapToCoverData)dataInput;
        data.parent.dataBiding.IsAim = false;
        data.parent.isInCover = true;

        // A linear DOTween rotation so the body lines up with the cover before the cover pose
        // starts.
        data.parent.trans.DORotate(Quaternion.LookRotation(data.cover.transform.forward).eulerAngles, 0.25f).SetEase(Ease.Linear);

        StopCoroutine("OnSnapCoverAfterAttack");
        // The callback is passed as the coroutine argument rather than stored, so only this run of
        // the coroutine reports completion.
        StartCoroutine("OnSnapCoverAfterAttack", callback);

        base.DoAction(dataInput, callback);
    }

    IEnumerator OnSnapCoverAfterAttack(Action<object> callback)
    {
        // Waits out most of the 0.25 s turn before switching to the cover pose.
        yield return new WaitForSeconds(0.2f);
        data.parent.dataBiding.In_Cover = true;
        if (data.cover.crouch == true)
        {
            data.parent.dataBiding.Height = (int)HEIGHT_CHARACTER.CROUCH;
            CheckLeftRight();
        }
        else
        {
            data.parent.dataBiding.Height = (int)HEIGHT_CHARACTER.STAND;
            CheckLeftRight();
        }
        // Completion is held back while the cover pose plays.
        yield return new WaitForSeconds(1.633f);
        if (callback != null)
        {
            callback(null);
        }
    }

    public void CheckLeftRight()
    {
        // onlyLeft takes precedence if both flags are set.
        if (data.cover.onlyLeft == true)
        {
            data.parent.dataBiding.Side = (int)SIDE.LEFT;
        }
        else if (data.cover.onlyRight == true)
        {
            data.parent.dataBiding.Side = (int)SIDE.RIGHT;
        }
        else if (data.cover.onlyLeft == false && data.cover.onlyRight == false)
        {
            // In the soldier's local frame, a target on the right (x > 0) selects SIDE.LEFT;
            // anything else, including x exactly 0, selects SIDE.RIGHT.
            if (data.parent.transform.InverseTransformPoint(data.parent.TargetPosition).x > 0)
            {
                data.parent.dataBiding.Side = (int)SIDE.LEFT;
            }
            else
            {
                data.parent.dataBiding.Side = (int)SIDE.RIGHT;
            }
        }
    }

    void PlayAnim()
    {
        Vector3 dirTarget = data.cover.GetTransAnchorPosition() - data.parent.trans.position;
        dirTarget.Normalize();
        // Local-space blend vector toward the cover anchor, built the same way as in the move
        // actions.
        float x = Vector3.Dot(data.parent.trans.right, dirTarget);
        float y = Vector3.Dot(data.parent.trans.forward, dirTarget);
        Vector2 dir = new Vector2(x, y);
        data.parent.dataBiding.MoveVelocity = dir;

        Vector3 dirTargetLook = new Vector3(data.parent.TargetPosition.x, data.parent.trans.position.y, data.parent.TargetPosition.z) - data.parent.trans.position;
        dirTargetLook.Normalize();
        data.parent.trans.forward = dirTargetLook;
    }
}
