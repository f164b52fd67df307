/*
 * Drives the campaign map screen. Setup reads the player's current campaign id from DataAPIManager
 * and keeps every map record up to that id in listConfigMapMission. It then either rebuilds the
 * page through OnReset, or, when returning from a chosen campaign, refreshes the held prefab's
 * mission info. Campaign ids start at 1, and idCampaign is the page on screen; records.Count + 1
 * marks a finish page that SetCampaignFinish draws with the last prefab. The next and previous
 * buttons and the per-campaign dot buttons all move idCampaign through SetCampaign, which also
 * slides the dot markers. CheckClaimRewardCampaign and Update switch the reward notice by
 * comparing a stored next-free time with the game clock.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfflineView : BaseView
{
    [SerializeField]
    private GameObject btnPrev, btnNext,goSwipeCampaign;
    private PrefabCampaignControl prefabCampaignControl;
    private ConfigMapMissionRecord configMapMission;
    public MissionInfoController missionInfoController;

    /// <summary>
    /// Campaign id of the page on screen. It is -1 until Setup, 1..records.Count for a normal page,
    /// and records.Count + 1 on the finish page.
    /// </summary>
    [HideInInspector]
    public int idCampaign = -1;
    public bool isBackHomeView = true;

    [SerializeField]
    private Image imgDotCurrentCampaign, imgDotBlack, imgDotYellow;
    /// <summary>
    /// Makes the black dot bar widen only once per instance. A second pass would multiply the
    /// already widened width again.
    /// </summary>
    private bool isSetSizeDotBlack;
    [SerializeField]
    private RectTransform containerBtnDotCampaign;
    [SerializeField]
    private GameObject goBtnDotCampaign, goBtnDotFinish;

    public List<PrefabCampaignControl> listPrefabCampaign = new List<PrefabCampaignControl>();

    public Transform zoomPosition;
    public Image enemyIconImg;
    public RectTransform goCurrentPrefabCampaign;
    public GameObject goLockTouch, goBtnBack;

    /// <summary>
    /// When true, Setup skips OnReset and only refreshes prefabCampaignControlTemp.
    /// MissionInfoController.OnPlay sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isSelectCampaign = false;
    [HideInInspector]
    public PrefabCampaignControl prefabCampaignControlTemp;
    public GameObject goNotifiClaimCampaignReward;
    private bool isCanClaimReward;
    private TimeSpan offsetTimeLogin;
    private DateTime nextTimeFree;
    /// <summary>
    /// Snapshot of the player's current campaign id taken in Setup. Compared with records.Count,
    /// greater means every campaign is finished, equal means the last campaign is reached, and less
    /// means an earlier one.
    /// </summary>
    public int idCampaignCheckFinish;
    /// <summary>
    /// Map records with an id no larger than the player's current campaign. Update only shows the
    /// reward notice when this holds more than one record.
    /// </summary>
    private List<ConfigMapMissionRecord> listConfigMapMission = new List<ConfigMapMissionRecord>();

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Setup(ViewParam param)
    {
        base.Setup(param);
        // Both the shown page and the progress snapshot start at the player's current campaign.
        idCampaign = idCampaignCheckFinish = SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign();
        CheckClaimRewardCampaign();
        // Cleared so that Update can turn the notice on once more for this showing.
        isCanClaimReward = false;
        listConfigMapMission.Clear();
        // With current campaign 3, only records whose id is 3 or lower are kept.
        foreach (var configMap in ConfigManager.configMapMission.records) {
            if (configMap.id <= SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign()) {
                listConfigMapMission.Add(configMap);
            }
        }

        if (!isSelectCampaign) {
            if (!isSetSizeDotBlack) {
                // The bar gets one dot width per record, plus one for the finish dot once all
                // campaigns are done. For example, a width of 40 with 5 records gives 200, or 240
                // when finished.
                if (idCampaignCheckFinish > ConfigManager.configMapMission.records.Count) {
                    isSetSizeDotBlack = true;
                    imgDotBlack.rectTransform.sizeDelta = new Vector2(imgDotBlack.rectTransform.rect.width * (ConfigManager.configMapMission.records.Count + 1), imgDotBlack.rectTransform.rect.height);
                }
                else {
                    isSetSizeDotBlack = true;
                    imgDotBlack.rectTransform.sizeDelta = new Vector2(imgDotBlack.rectTransform.rect.width * ConfigManager.configMapMission.records.Count, imgDotBlack.rectTransform.rect.height);
                }
            }
            OnReset();
        }
        else  {
            if (prefabCampaignControlTemp != null) prefabCampaignControlTemp.OnSetupMissionInfo();
        }
    }

    /// <summary>
    /// Hides all prefabs and builds one dot button per record, but only while the container is
    /// still empty, so repeated calls add nothing. It then opens the finish page or the page for
    /// idCampaign.
    /// </summary>
    public void OnReset() {
        SetActiveFalseAllCampaign();
        goBtnBack.SetActive(false);
        if (containerBtnDotCampaign.childCount <= 0) {
            foreach (var item in ConfigManager.configMapMission.records) {
                GameObject btnRecord = Instantiate(goBtnDotCampaign, containerBtnDotCampaign);
                CampaignInfoController campaignInfoController = btnRecord.GetComponent<CampaignInfoController>();
                campaignInfoController.Setup(item, this);
            }
        }
        // The childCount check stops a second finish dot from being added when the records' dots
        // and a finish dot already exist.
        if (idCampaignCheckFinish > ConfigManager.configMapMission.records.Count && containerBtnDotCampaign.childCount <= ConfigManager.configMapMission.records.Count) {
            GameObject btnRecord = Instantiate(goBtnDotFinish, containerBtnDotCampaign);
        }

        if (idCampaignCheckFinish > ConfigManager.configMapMission.records.Count) {
            SetCampaignFinish();
        }
        else {
            SetCampaign(idCampaign);
        }
    }

    private void SetActiveFalseAllCampaign() {
        foreach (var item in listPrefabCampaign) {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides the swipe controls. When showing them, previous is hidden on campaign 1 and
    /// next is hidden from the last record onward; when hiding them, both buttons are hidden.
    /// </summary>
    public void SetActiveUIMove(bool isTrue) {
        imgDotBlack.gameObject.SetActive(isTrue);
        goSwipeCampaign.SetActive(isTrue);
        if (isTrue) {
            if (idCampaign <= 1 ) {
                btnPrev.SetActive(!isTrue);
            }
            else {
                btnPrev.SetActive(isTrue);
            }

            if (idCampaign >= ConfigManager.configMapMission.records.Count) {
                btnNext.SetActive(!isTrue);
            }
            else {
                btnNext.SetActive(isTrue);
            }
        }
        else {
            btnNext.SetActive(isTrue);
            btnPrev.SetActive(isTrue);
        }
    }

    public void SetCampaignFinish() {
        SetActiveFalseAllCampaign();
        PrefabCampaignControl prefabCampaignControl = listPrefabCampaign[listPrefabCampaign.Count - 1];
        goCurrentPrefabCampaign = prefabCampaignControl.groupNodeAndLine.GetComponent<RectTransform>();
        prefabCampaignControl.gameObject.SetActive(true);
        listPrefabCampaign[listPrefabCampaign.Count-1].gameObject.SetActive(true);
        // With 5 records, idCampaign becomes 6, so the yellow dot below moves to 5 × width, which
        // is the slot of the finish dot.
        idCampaign = ConfigManager.configMapMission.records.Count + 1;
        btnNext.SetActive(false);
        btnPrev.SetActive(true);
        imgDotYellow.rectTransform.DOAnchorPosX((idCampaign - 1) * imgDotYellow.rectTransform.rect.width, 0, false);
    }

    /// <summary>
    /// Every prefab is hidden, then only the one for this campaign is shown and set up.
    /// </summary>
    public void SetCampaign(int idCampaign) {
        SetActiveFalseAllCampaign();
        this.idCampaign = idCampaign;
        // Tweens with zero duration, so the move is instant. For id 3 and a dot width of 40, the
        // yellow dot lands at x = 80.
        imgDotYellow.rectTransform.DOAnchorPosX((idCampaign-1) * imgDotYellow.rectTransform.rect.width, 0, false);
        // The current dot always marks the player's progress, whichever page is being viewed.
        imgDotCurrentCampaign.rectTransform.DOAnchorPosX((SingletonMono<DataAPIManager>.instance.
                                                          GetIdCurrentCampaign() - 1) * imgDotCurrentCampaign.rectTransform.rect.width, 0, false);

        // The three progress cases decide when next is offered. At the last campaign, next hides
        // from the last page. When finished, next stays until the page passes records.Count, so
        // the finish page can be reached. Before the last campaign, next hides only from the last
        // page onward.
        if (idCampaignCheckFinish == ConfigManager.configMapMission.records.Count)  {
            if (idCampaign >= ConfigManager.configMapMission.records.Count) {
                btnNext.SetActive(false);
            }
            else {
                btnNext.SetActive(true);
            }
        }

        if (idCampaignCheckFinish > ConfigManager.configMapMission.records.Count) {
            if (idCampaign > ConfigManager.configMapMission.records.Count) {
                btnNext.SetActive(false);
            }
            else {
                btnNext.SetActive(true);
            }
        }

        if (idCampaignCheckFinish < ConfigManager.configMapMission.records.Count) {
            if (idCampaign < ConfigManager.configMapMission.records.Count) {
                btnNext.SetActive(true);
            }
            else {
                btnNext.SetActive(false);
            }
        }
        
        if (idCampaign <= 1 ) {
            btnPrev.SetActive(false);
        }
        else {
            btnPrev.SetActive(true);
        }

        // The prefab is found by matching its GameObject name against the record's prefab_campaign
        // string, so prefab names in listPrefabCampaign must equal those config values.
        configMapMission =  ConfigManager.configMapMission.GetRecord(idCampaign);
        PrefabCampaignControl prefabCampaignControl = listPrefabCampaign.Find(x => x.name == configMapMission.prefab_campaign);
        goCurrentPrefabCampaign = prefabCampaignControl.groupNodeAndLine.GetComponent<RectTransform>();
        prefabCampaignControl.gameObject.SetActive(true);
        prefabCampaignControl.Setup(configMapMission, this);
    }

    /// <summary>
    /// With 5 records: from 3, the id becomes 4 and SetCampaign(4) runs; from 4, the id becomes 5
    /// and the second branch sets page 5; from 5, the id becomes 6, and the finish page opens only
    /// when all campaigns are finished.
    /// </summary>
    public void OnClickNext() {
        idCampaign++;
        if (idCampaign < ConfigManager.configMapMission.records.Count ) {
            SetCampaign(idCampaign);
        }

        if (idCampaign == ConfigManager.configMapMission.records.Count ) {
            idCampaign = ConfigManager.configMapMission.records.Count ;
            SetCampaign(idCampaign);
        }

        if (idCampaignCheckFinish > ConfigManager.configMapMission.records.Count && idCampaign > ConfigManager.configMapMission.records.Count) {
            idCampaign = ConfigManager.configMapMission.records.Count + 1;
            SetCampaignFinish();
        }
    }

    /// <summary>
    /// The id is clamped to 1. From the finish page (records.Count + 1), it returns to the last
    /// campaign page.
    /// </summary>
    public void OnClickPrevious() {
        idCampaign--;
        if (idCampaign < 1) {
            idCampaign = 1;
        }
        SetCampaign(idCampaign);
    }

    /// <summary>
    /// Reads the stored time for campaign key 1 and measures how far the game clock is past the end
    /// (23:59:59) of that time's day. The notice shows when that day has already ended. If the key
    /// is absent, the offset kept from earlier is used.
    /// </summary>
    public void CheckClaimRewardCampaign() {
        goNotifiClaimCampaignReward.SetActive(false);
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign().ContainsKey(DataKeyUtilites.ToKey(1))
            && SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign() != null) {
            nextTimeFree = DateTime.Parse(SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign()[DataKeyUtilites.ToKey(1)].timeLeftToOpenChest);
            offsetTimeLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - new DateTime(nextTimeFree.Year, nextTimeFree.Month, nextTimeFree.Day, 23, 59, 59);
        }

        if (offsetTimeLogin.TotalDays > 0) {
            goNotifiClaimCampaignReward.SetActive(true);
        }
    }

    /// <summary>
    /// While the next free time is still ahead, the notice stays hidden. Once it has passed, the
    /// notice is shown a single time, gated by isCanClaimReward, and only when more than one
    /// campaign is unlocked. If nextTimeFree was never set, it holds DateTime.MinValue and goes
    /// straight to the second branch.
    /// </summary>
    void Update()
    {
        if (nextTimeFree > SingletonMono<GameTimestampManager>.instance.GetCurrentTime()) {
            var timeLeftCheck = nextTimeFree - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
            goNotifiClaimCampaignReward.SetActive(false);
        }
        else if (!isCanClaimReward) {
            if (listConfigMapMission.Count > 1) {
                isCanClaimReward = true;
                goNotifiClaimCampaignReward.SetActive(true);
            }
        }
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        // Back does nothing until the tutorial is done.
        if (SingletonMono<TutorialManager>.instance.isDoneTutorial) {
            if (isBackHomeView) {
                enemyIconImg.gameObject.SetActive(false);

                List<ViewIndex> listViewBack = new List<ViewIndex>();
                // This is the top bar's shared back list itself, so the Remove below changes it
                // for other views too.
                listViewBack = SingletonMono<SystemUIControl>.instance.topBarControl.listViewToBack;
                ViewIndex viewBackRemove = listViewBack[listViewBack.Count - 1];

                //back to home view
                if (listViewBack.Count > 1) {
                    // Switches to the entry before the last one, then drops the last entry, which
                    // is this view.
                    SingletonMono<ViewManager>.instance.SwitchView(listViewBack[listViewBack.Count - 2]);
                }
                listViewBack.Remove(viewBackRemove);
            }
            else {
                // When not returning home, Back leaves mission selection on whichever campaign
                // prefab is active.
                OnDeSelectMission();
            }
        }
    }

    public void OnDeSelectMission() {
        foreach (var item in listPrefabCampaign) {
            if (item.isActiveAndEnabled) {
                item.OnBackToSelectMission();
            }
        }
    }

    public void OnShowCampaignInfoDialog() {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.AllCampaignInfoDialog, new AllCampaignInfoDialogParam { offlineView = this });
    }

    public override void OnShow()
    {
    }

    public override void PreHide()
    {
    }

    public override void HideDone()
    {
        base.HideDone();
    }
}
