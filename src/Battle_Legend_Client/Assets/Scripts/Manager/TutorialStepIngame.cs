/*
 * Tutorial panel that pages through tip objects with back and next buttons and dot indicators. On
 * the last page, Next also completes the step. It does this by pressing the Button handed over by
 * the previous mini-step and invoking the tutorial callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using I2.Loc;

public class TutorialStepIngame : TutorialStep
{
    public RectTransform bg;
    private Button btnObject;
    private Action<object> callBack;
    private int idTips;

    [SerializeField]
    private List<GameObject> listGoTips;
    [SerializeField]
    private Button goBtnBack;
    [SerializeField]
    private Button goBtnNext;
    [SerializeField]
    private Text txtRateProgress;
    [SerializeField]
    private Image imgDotBlack;
    [SerializeField]
    private Image imgDotYellow;
    [SerializeField]
    private RectTransform containerBtnDotCampaign;
    [SerializeField]
    private bool isSetSizeDotBlack = false;
    private ConfigTutorialStepRecord cf;

    public override void Setup(TutrialStepParam param, Action<object> callBack)
    {
        if (!isSetSizeDotBlack)
        {
            // The black dot strip is widened once to one dot width per tip, so 20 wide with 4 tips
            // gives 80. The flag keeps later Setup calls from multiplying it again.
            isSetSizeDotBlack = true;
            imgDotBlack.rectTransform.sizeDelta = new Vector2(imgDotBlack.rectTransform.rect.width * listGoTips.Count, imgDotBlack.rectTransform.rect.height);
        }

        SetTips(0);
        bg.gameObject.SetActive(true);
        // The cast needs the previous step's data to be a Button or null.
        btnObject = (Button)param.dataPrevioueStep;
        this.callBack = callBack;

    }

    public void Onclick()
    {
        bg.gameObject.SetActive(false);
        btnObject.onClick.Invoke();
        callBack?.Invoke(null);
    }

    public void OnClickNextTips()
    {

        // Caps the page at 3 and plays the swipe sound only when the page actually changes.
        if (idTips < 3)
        {
            SingletonMono<SoundManager>.instance.SwipeSFX();
            idTips++;
        }
        else
        {
            idTips = 3;
        }
        SetTips(idTips);
    }

    public void OnClickBackTips()
    {
        if (idTips > 0)
        {
            SingletonMono<SoundManager>.instance.SwipeSFX();
            idTips--;
        }
        else
        {
            idTips = 0;
        }
        SetTips(idTips);
    }

    void SetTips(int idTips)
    {
        // The yellow dot sits one dot width per page, so page 2 with 20-wide dots lands at x 40.
        // The text then reads 3/ followed by the tip count.
        imgDotYellow.rectTransform.DOAnchorPosX(idTips * imgDotYellow.rectTransform.rect.width, 0);
        txtRateProgress.text = (idTips + 1) + "/" + listGoTips.Count;
        listGoTips.ForEach(x => x.SetActive(false));
        listGoTips[idTips].SetActive(true);

        if (idTips <= 0)
            goBtnBack.interactable = false;
        else
            goBtnBack.interactable = true;

        // Only on page 3 does Next also run Onclick. On earlier pages the listener is removed, so
        // Next just turns the page.
        if (idTips >= 3)
            goBtnNext.onClick.AddListener(Onclick);
        else
            goBtnNext.onClick.RemoveListener(Onclick);
    }
}
