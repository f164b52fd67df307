/*
 * Runs the loading screen. Each time the view is set up it shows a random localized tip, and
 * progress values sent through ActionWithParam resize the loading image as a fraction of the bar's
 * width. Showing or hiding resets progress to 0, and each hide picks one random loading image for
 * the next time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : BaseView
{

    public LoadingViewParticles loadingViewParticles;
    public Image imgLoadingBar;
    public RectTransform loadingImage;

    [SerializeField] private List<Image> listImageLoading;
    private float width;
    [SerializeField] private Text txtTip;
    [SerializeField] private Image imgTip;
    [SerializeField] private Sprite[] arrSprite;
    private static Action<Image> dad;
    void Start()
    {
        // The bar's full width is cached so that Progress can scale against it.
        width = imgLoadingBar.GetComponent<RectTransform>().sizeDelta.x;
        Progress = 0;
        
    }

    public override void Setup(ViewParam param)
    {
        string[] arrTip = ConfigManager.configDefault.lstTip.Split(';');
        // Tips are ';'-separated localization keys. The int Random.Range excludes its upper bound,
        // so the index stays inside the array.
        txtTip.text = "<color=#ffd700>Tip: </color>" + ScriptLocalization.Get(arrTip[UnityEngine.Random.Range(0, arrTip.Length)]);
    }

    private void SetupAnimation()
    {
        imgTip.sprite = arrSprite[UnityEngine.Random.Range(0,arrSprite.Length)];
        imgTip.gameObject.SetActive(false);
        imgTip.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width,0);
        imgTip.gameObject.SetActive(true);
        imgTip.gameObject.GetComponent<RectTransform>().DOAnchorPosX(Screen.width/4, .5f); 
    }

    public float Progress
    {
        set
        {
            loadingViewParticles.OnPlayParticlesLoadingView();
            // The width is the bar width times the value, so 800 and 0.5 give 400. Every set also
            // replays the particles.
            loadingImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * value);
        }
    }

    public override void OnShow()
    {
        Progress = 0;
        SingletonMono<DialogManager>.instance.HideAllDialog();
        base.OnShow();
    }

    public override void PreShow()
    {
        SingletonMono<DialogManager>.instance.HideAllDialog();
    }

    public override void HideDone()
    {
        Progress = 0;
        listImageLoading.ForEach(x => x.gameObject.SetActive(false));
        listImageLoading[UnityEngine.Random.Range(0, listImageLoading.Count)].gameObject.SetActive(true);
        base.HideDone();
    }

    public override void ActionWithParam(object param = null)
    {
        base.ActionWithParam(param);
        // The unboxing cast requires param to be a boxed float; a boxed int or double throws
        // InvalidCastException.
        Progress = (float)param;
    }
}
