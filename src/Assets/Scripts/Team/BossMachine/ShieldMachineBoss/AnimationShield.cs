/*
 * Animates a shield made of several pieces. Awake hides each piece at local y -4, and
 * StatusOfShield cancels any running animation before starting the one for the requested status.
 * Raising shows the shield root, drops the pieces to y 0 one after another, then turns on the FXV
 * shield effects. Lowering turns the effects off first, sends the pieces back to -4 in reverse
 * order, and sets isDone before hiding the root.
 */
using DG.Tweening;
using FXV;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationShield : MonoBehaviour
{
    [SerializeField] GameObject shield;
    [SerializeField] float timeUp, timeDown;
    public bool isDone;
    public GameObject goEffectLand;
    public List<FXVShield> fXVShield;
    public List<GameObject> listShields;

    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip shieldUpClip;
    [SerializeField] AudioClip shieldDownClip;
    [SerializeField] AudioClip effectLandClip;


    public void Awake()
    {
        listShields.ForEach(e =>
        {
            e.transform.localPosition = new Vector3(e.transform.localPosition.x,-4, e.transform.localPosition.z);
        });
    }

    public void StatusOfShield(StatusShield status)
    {
        // Only one animation coroutine runs at a time, so switching status mid-animation abandons
        // the old sequence.
        StopAllCoroutines();
        goEffectLand.SetActive(false);
        if (status == StatusShield.Off)
        {
            StartCoroutine(OffAnimationShield());
        }
        else if (status == StatusShield.On)
        {
            StartCoroutine(OnAnimationShield());
        }
        else if (status == StatusShield.Broken)
        {
            StartCoroutine(BrokenAnimationShield());
        }

    }

    IEnumerator OnAnimationShield()
    {
        isDone = false;
        shield.SetActive(true);
        yield return new WaitForSeconds(0.75f);
        audioSource.PlayOneShot(shieldUpClip);
        audioSource.PlayOneShot(effectLandClip);

        float timeTemp = timeUp;
        foreach (var item in listShields)
        {
            bool isFinish = false;
            // Each piece waits for its own tween to finish, and each tween is half as long as the
            // one before. With timeUp 1 and three pieces, the moves last 1, 0.5 and 0.25 s.
            item.transform.DOLocalMoveY(0, timeTemp).SetEase(Ease.InBack).OnComplete(() =>
            {
                goEffectLand.SetActive(true);
                isFinish = true;
            });
            yield return new WaitUntil(() => isFinish == true);
            timeTemp /= 2;
        }

        yield return new WaitForSeconds(0.35f);
        fXVShield.ForEach(e =>
        {
            e.SetShieldActive(true, true);
        });
    }

    IEnumerator OffAnimationShield()
    {
        audioSource.PlayOneShot(shieldDownClip);
        audioSource.PlayOneShot(effectLandClip);
        goEffectLand.SetActive(true);

        yield return new WaitForSeconds(0.25f);
        fXVShield.ForEach(e =>
        {
            e.SetShieldActive(false, true);
        });

        yield return new WaitForSeconds(0.125f);

        int val = listShields.Count;
        float timeTemp = timeDown;
        for (int i = val - 1; i >= 0; i--)
        {
            bool isFinish = false;
            // Pieces go down last to first, reversing the raise order, with timeDown halving the
            // same way.
            listShields[i].transform.DOLocalMoveY(-4, timeTemp).SetEase(Ease.InBack).OnComplete(() =>
            {
                isFinish = true;
            });
            yield return new WaitUntil(() => isFinish == true);
            timeTemp /= 2;
            isFinish = false;
        }

        yield return new WaitForSeconds(0.5f);
        // isDone is set to true only here, so it stays false after a raise and becomes true once
        // lowering completes.
        isDone = true;
        shield.SetActive(false);
    }
    IEnumerator BrokenAnimationShield()
    {
        yield return null;
    }
}
