/*
 * Plays an intro card for the laser boss. The background grows horizontally over 0.25 seconds,
 * then the name, the weak-point tip and the localized info text type themselves out. When the info
 * text finishes, the close button appears and the game pauses with Time.timeScale 0. Every tween
 * uses unscaled time through SetUpdate(true), so it keeps playing while paused. HideDialog kills
 * the tweens, restores time scale 1, resets the card and hides all dialogs.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BossLaserInfoDialog : BaseDialog
{
    public GameObject goBackGround;
    public GameObject btnOffDialog;
    public Text txtTip_1;
    public Text txtBossName;
    public Text txtInfo;

    private Tween tw;

    public override void Setup(DialogParam dialogParam)
    {
        base.Setup();
        btnOffDialog.SetActive(false);
        // A zero X scale collapses the background so ScaleUI can open it out.
        goBackGround.transform.localScale = new Vector3(0, 1, 1);
        txtTip_1.text = string.Empty;
        txtBossName.text = string.Empty;
        txtInfo.text = string.Empty;
        ScaleUI();
    }

    private void ScaleUI()
    {
        float tweenValue_lineRenderer = 0f;

        string stringTip1 = string.Empty;
        string stringBossName = string.Empty;
        string stringInfo = string.Empty;

        goBackGround.transform.DOScale(1, 0.25f)
                .SetUpdate(true);
        SingletonMono<SoundManager>.instance.TickDescriptionSFX();
        // Tweens a throwaway float only to wait 0.25 seconds before the text starts.
        tw = DOTween.To(() => tweenValue_lineRenderer, (x) => tweenValue_lineRenderer = x, 1f, 0.25f)
           .OnComplete(() =>
           {
               // Tagged with this, so DOTween.Kill(this) in HideDialog stops all three text
               // tweens.
               DOTween.To(() => stringBossName, (x) => stringBossName = x, "BOSS LASER", 0.5f).SetId(this)
                          .OnUpdate(() =>
                          {
                              txtBossName.text = stringBossName;
                          })
                          .SetUpdate(true);

               DOTween.To(() => stringTip1, (x) => stringTip1 = x, "WEAK POINT: SHOOT", 0.5f).SetId(this)
                          .OnUpdate(() =>
                          {
                              txtTip_1.text = stringTip1;
                          })
                          .SetUpdate(true);

               DOTween.To(() => stringInfo, (x) => stringInfo = x, ScriptLocalization.Get("KEY_4"), 1.25f).SetId(this)
                          .OnUpdate(() =>
                          {
                              txtInfo.text = stringInfo;
                          })
                          .OnComplete(() =>
                          {
                              btnOffDialog.SetActive(true);
                              // Pauses the game only after the text finishes; the close button is
                              // then the way to resume.
                              Time.timeScale = 0;
                          })
                          .SetUpdate(true);


           })
           .SetUpdate(true);
    }

    public void HideDialog()
    {
        if (tw != null)
        {
            // Passing false skips OnComplete, so the text tweens never start if the card is hidden
            // early.
            tw.Kill(false);
        }
        DOTween.Kill(this);

        // Restores normal time even when the card is hidden before the pause was set.
        Time.timeScale = 1;
        goBackGround.transform.localScale = new Vector3(0, 1, 1);
        txtTip_1.text = string.Empty;
        txtBossName.text = string.Empty;
        txtInfo.text = string.Empty;
        btnOffDialog.SetActive(false);
        SingletonMono<DialogManager>.instance.HideAllDialog();

    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        HideDialog();
    }
}
