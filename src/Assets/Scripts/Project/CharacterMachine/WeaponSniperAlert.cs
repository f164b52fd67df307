/*
 * Warns of a sniper shot by raising the UI warning and pulsing a flare that stays hidden until
 * SniperAlert is called.
 */
using UnityEngine;
using DG.Tweening;

public class WeaponSniperAlert : MonoBehaviour
{
    [SerializeField]
    private Animator animSoldier;

    [SerializeField]
    private Transform transFlare;

    [SerializeField]
    private Renderer renderFlare;

    private void Start()
    {
        transFlare.gameObject.SetActive(false);
    }
    public void SniperAlert()
    {
        SingletonMono<UIIngame>.instance.WarningSniper();
        transFlare.gameObject.SetActive(true);
        // Each yoyo loop lasts 0.5 s, so the loop count is timeAimSniper divided by 0.5 and
        // floored. For example, 3 s gives 6 loops, and the flare hides when they finish.
        renderFlare.material.DOFloat(10f, "_Intensity", 0.5f).SetLoops(Mathf.FloorToInt(ConfigManager.configDefault.timeAimSniper / 0.5f), LoopType.Yoyo).OnComplete(() =>
         {
             transFlare.gameObject.SetActive(false);
         });
    }
}
