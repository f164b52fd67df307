/*
 * Builds and drives one campaign map screen. Setup reads the current campaign id and mission
 * progress from DataAPIManager, spawns or reuses mission nodes at anchor transforms, colours the
 * connecting lines, gathers the chest rewards, and picks one of three status views by comparing
 * this map's id with the current campaign id. Selecting a node tweens the map into a zoomed
 * mission view and slides the right panel in; OnBackToSelectMission reverses that with animation,
 * while SetDefault snaps back at once. OnClickOpenChest stores chest timestamps, advances the
 * current campaign id, plays reward effects through GetBigReward and then moves to the next map.
 * The nodeMission field links the select, back and info steps, so restoring the view is skipped
 * until a node has been selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PrefabCampaignControl : MonoBehaviour
{
    /// <summary>
    /// Set by Setup; its id is compared with idCurrentCampaign to pick the status view and is used
    /// as the key for chest timestamps.
    /// </summary>
    [HideInInspector]
    public ConfigMapMissionRecord configMapMission;

    [SerializeField]
    private RectTransform rectContainerNode;

    /// <summary>
    /// Filled in Setup from the components on listLineRenderer and read by node index, so entry i
    /// is the line coloured after node i.
    /// </summary>
    public List<UILineRenderer> listUILineRenderer;

    private RectTransform rect;
    /// <summary>
    /// Anchors that supply the local position and rotation of each spawned node, read by loop
    /// index, so it needs at least as many entries as nodes spawned.
    /// </summary>
    public List<Transform> lsTransNode = new List<Transform>();
    public OfflineView offlineView;
    /// <summary>
    /// Kept across Setup calls and only ever grows; surplus nodes from a longer map are hidden
    /// rather than destroyed.
    /// </summary>
    private List<NodeMission> listNodeMission = new List<NodeMission>();
    private List<RewardData> listRewardData = new List<RewardData>();
    /// <summary>
    /// Keyed by DataKeyUtilites.ToKey of a map id; replaced by the manager's dictionary only when
    /// that one is non-empty.
    /// </summary>
    private Dictionary<string, CampaignDateTimeData> listCampaignDateTimeData = new Dictionary<string, CampaignDateTimeData>();
    /// <summary>
    /// Makes reward collection run on the first Setup only, so repeated Setup calls do not append
    /// duplicate entries to listRewardData.
    /// </summary>
    private bool isGetListReward = true;
    public List<RectTransform> listLineRenderer;
    public RectTransform rightUI;
    public Text txtDescription;

    [SerializeField]
    private GameObject goNodeMission;

    private NodeMission nodeMission;

    [Header("Setup Reward")]
    public Text txtRateComplete;

    public Text txtDescirptionChest;
    public Text txtFreeChestTime;
    public Image imgFillProgress;
    public GameObject groupReward;
    public GameObject goGroupAllCampaignInfo;

    public Button btnClaim;

    [SerializeField]
    private PrefabReward prefabReward;

    private CampaignDateTimeData currentCampaignDateTimeData;

    /// <summary>
    /// Holds the parsed chest time of the last entry enumerated in SetupGetAllCampaignReward.
    /// </summary>
    private System.DateTime lastTimeOpenChest;

    private bool canOpenChest;
    /// <summary>
    /// Width of the ViewManager rect: the right panel is parked at x equal to this width when
    /// hidden and moved to x = 0 when shown.
    /// </summary>
    private float rightUIWidth;

    /// <summary>
    /// Mission data of the current campaign; its Count is treated as the number of finished
    /// missions in StatusCurrentCampaign.
    /// </summary>
    private Dictionary<string, MissionData> dicMissionData = new Dictionary<string, MissionData>();

    public GameObject groupNodeAndLine;

    private int idCurrentCampaign;

    /// <summary>
    /// Stored so OnSelectNodeMission can rewind and the back and reset paths can play it.
    /// </summary>
    private Tweener tweenerSelectNodeMission;

    private Tweener tweenerBackToSelectMission;

    /// <summary>
    /// A value of 0 makes OnSetupMissionInfo fall back to the selected node's own mission id.
    /// </summary>
    private int idMissionVice;

    public void Setup(ConfigMapMissionRecord configMapMission, OfflineView offlineView_)
    {
        idCurrentCampaign = SingletonMono<DataAPIManager>.instance.GetIdCurrentCampaign();
        // Only replaces dicMissionData when the manager has data under this key; otherwise the
        // previous dictionary (empty on first use) stays.
        if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(idCurrentCampaign)))
        {
            dicMissionData = SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(idCurrentCampaign)].dicMissionData;
        }
        rightUIWidth = SingletonMono<ViewManager>.instance.GetComponent<RectTransform>().rect.width;
        this.configMapMission = configMapMission;
        this.offlineView = offlineView_;
        btnClaim.interactable = false;
        txtDescription.text = configMapMission.description;

        rect = GetComponent<RectTransform>();
        // The panel is sized to the screen width and pushed one full width right, off-screen until
        // a node selection slides it in.
        rightUI.sizeDelta = new Vector2(rightUIWidth, 0);
        rightUI.anchoredPosition = new Vector2(rightUIWidth, rightUI.anchoredPosition.y);

        List<int> listIdMission = configMapMission.GetListMissionID();

        // Only the shortfall is spawned: with 3 existing nodes and 5 mission ids, spawn is 2,
        // placed at anchors 0 and 1.
        if (listNodeMission.Count < listIdMission.Count)
        {
            var spawn = listIdMission.Count - listNodeMission.Count;
            for (int i = 0; i < spawn; i++)
            {
                GameObject nodeObj = Instantiate(goNodeMission, rectContainerNode, false);

                nodeObj.transform.localPosition = lsTransNode[i].localPosition;
                nodeObj.transform.localRotation = lsTransNode[i].localRotation;

                nodeObj.name = "Node_" + i;
                NodeMission node = nodeObj.GetComponent<NodeMission>();
                // Remembered so the back animation and SetDefault can return the node here after
                // it is moved to the zoom position.
                node.nodeAnchoredPos = lsTransNode[i].localPosition;
                listNodeMission.Add(node);
            }
        }

        // Hide every node first, then reactivate only the first listIdMission.Count, so a shorter
        // map leaves extra nodes hidden.
        listNodeMission.ForEach(x => {
            x.gameObject.SetActive(false);
        });

        for (int i = 0; i < listIdMission.Count; i++)
        {
            listNodeMission[i].gameObject.SetActive(true);
            listNodeMission[i].idMission = listIdMission[i];

            // Each node is given the node before it; the first receives null.
            if (i != 0)
            {
                listNodeMission[i].Setup(this, listNodeMission[i - 1]);
            }
            else
            {
                listNodeMission[i].Setup(this, null);
            }

            foreach (var line in listLineRenderer)
            {
                listUILineRenderer.Add(line.GetComponent<UILineRenderer>());
            }

            // A line after a completed node turns gold (233, 170, 16 over 255), otherwise white;
            // the index guard skips the last node in listNodeMission.
            if (listNodeMission[i].isComplete)
            {
                if (i < listNodeMission.Count - 1)
                {
                    listUILineRenderer[i].color = new Color(233/255f, 170/255f , 16/255f , 1f);

                }
            }
            else
            {
                if (i < listNodeMission.Count - 1)
                {
                    listUILineRenderer[i].color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        // Rewards are resolved once; prefabReward is set up on every pass, so it ends up showing
        // the last reward's sprite and amount.
        if (isGetListReward)
        {
            var listRewardConfigData = configMapMission.GetListRewardData();

            for (int i = 0; i < listRewardConfigData.Count; i++)
            {
                var rewardData = SingletonMono<RewardController>.instance.GetRewardData(listRewardConfigData[i].rewardObjectType, listRewardConfigData[i].rewardObjectID, listRewardConfigData[i].rewardAmount, listRewardConfigData[i].rewardAmount);
                prefabReward.Setup(rewardData.spriteReward, rewardData.amountReward);
                listRewardData.Add(rewardData);
            }
            isGetListReward = false;
        }

        // Chest timestamps are loaded only when the manager holds at least one.
        if (SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign().Count > 0)
        {
            listCampaignDateTimeData = SingletonMono<DataAPIManager>.instance.GetDateTimeCampaign();
            SetupGetAllCampaignReward();
        }

        // A lower map id shows as finished, an equal one as current, a higher one as locked.
        if (configMapMission.id < idCurrentCampaign)
        {
            StatusDoneCampaign();
        }
        else if (configMapMission.id == idCurrentCampaign)
        {
            StatusCurrentCampaign();
        }
        else
        {
            StatusNextCampaign();
        }
    }

    /// <summary>
    /// Parses each stored chest time (the string written with ToString in OnClickOpenChest),
    /// keeping the last one enumerated.
    /// </summary>
    private void SetupGetAllCampaignReward()
    {
        foreach (var dateTime in listCampaignDateTimeData)
        {
            lastTimeOpenChest = DateTime.Parse(dateTime.Value.timeLeftToOpenChest);
        }

        var now = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        // Measures how far now is past 23:59:59 on the day of the last chest open; for example, a
        // last open at 10:00 on one day and now at 00:00:01 two days later gives ts of 1 day and 2
        // seconds, so TotalDays >= 1.
        var endOfDayL = new System.DateTime(lastTimeOpenChest.Year, lastTimeOpenChest.Month, lastTimeOpenChest.Day, 23, 59, 59);
        TimeSpan ts = now - endOfDayL;
        if (ts.TotalDays >= 1)
        {
        }
    }

    public void OnClickOpenChest()
    {
        // The whole claim path runs only when this map has no stored chest timestamp yet.
        if (!listCampaignDateTimeData.ContainsKey(DataKeyUtilites.ToKey(configMapMission.id)))
        {
            // A timestamp is written only when this map is the current campaign, with the loading
            // image shown until the save callback returns.
            if (idCurrentCampaign == configMapMission.id)
            {
                currentCampaignDateTimeData = new CampaignDateTimeData()
                {
                    idMapMission = configMapMission.id,
                    timeLeftToOpenChest = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString()
                };

                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdateDateTimeCampaign(DataKeyUtilites.ToKey(configMapMission.id), currentCampaignDateTimeData, (isOk) =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
            }

            // Incremented locally before the server call; the callbacks read idCurrentCampaign
            // when they run, so they see the new value.
            idCurrentCampaign += 1;

            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdateIdCurrentCampaign(idCurrentCampaign, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                if (isOk)
                {

                    // After the id update succeeds, the next campaign is saved with an empty
                    // mission dictionary.
                    CampaignData data = new CampaignData()
                    {
                        id = idCurrentCampaign,
                        dicMissionData = new Dictionary<string, MissionData>()

                    };

                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                    SingletonMono<DataAPIManager>.instance.UpdatePlayerCampaignData(DataKeyUtilites.ToKey(idCurrentCampaign), data, (isOk2) =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });
                }
            });

            // The coroutine starts without waiting for the saves; it waits on its own for the new
            // campaign data to appear.
            canOpenChest = false;
            StartCoroutine(GetBigReward());
        }

        // Every timestamp already known locally is rewritten with the current time, with no
        // callback and no loading image.
        foreach (var item in listCampaignDateTimeData)
        {
            CampaignDateTimeData data = new CampaignDateTimeData()
            {
                idMapMission = item.Value.idMapMission,
                timeLeftToOpenChest = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString()
            };
            SingletonMono<DataAPIManager>.instance.UpdateDateTimeCampaign(DataKeyUtilites.ToKey(item.Value.idMapMission), data, null);
        }
    }

    /// <summary>
    /// Spawns each reward at the chest's position 0.2 s apart, so 3 rewards end 0.4 s after the
    /// first, then waits until campaign data for the new id exists before moving to the next map.
    /// </summary>
    private IEnumerator GetBigReward()
    {
        for (int i = 0; i < listRewardData.Count; i++)
        {
            SingletonMono<RewardController>.instance.SpawnPrefabReward(listRewardData[i], prefabReward.GetComponent<RectTransform>().position, 0.5f);
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitUntil(() => { return SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(idCurrentCampaign)); });

        offlineView.OnClickNext();
    }

    /// <summary>
    /// Rewinds both stored tweens so effects left from an earlier select or back are reset before
    /// this selection starts.
    /// </summary>
    public void OnSelectNodeMission(NodeMission nodeMission, int idMissionVice)
    {
        tweenerBackToSelectMission.Rewind();
        tweenerSelectNodeMission.Rewind();
        nodeMission.imgOutline.gameObject.SetActive(false);

        // Dummy floats that DOTween.To animates only to act as timers for OnComplete callbacks.
        float floatTemp = 0;
        float floatInitTween = 0;

        this.nodeMission = nodeMission;
        offlineView.prefabCampaignControlTemp = this;

        offlineView.isSelectCampaign = true;

        // All nodes and lines are hidden and only the chosen node is shown again, so it alone
        // animates into the zoom.
        foreach (NodeMission node in listNodeMission)
        {
            node.gameObject.SetActive(false);
        }

        foreach (var line in listLineRenderer)
        {
            line.gameObject.SetActive(false);
        }
        offlineView.isBackHomeView = false;
        goGroupAllCampaignInfo.SetActive(false);
        offlineView.goLockTouch.SetActive(true);
        groupReward.gameObject.SetActive(false);
        txtDescription.gameObject.SetActive(false);

        // Loads the enemy sprite from Resources under "Node_BG/" plus the mission's image name;
        // the as cast yields null if no Sprite is found.
        offlineView.enemyIconImg.sprite = Resources.Load("Node_BG/" + nodeMission.configMissionRecord.image_name, typeof(Sprite)) as Sprite;

        nodeMission.gameObject.SetActive(true);
        offlineView.goBtnBack.SetActive(true);

        offlineView.enemyIconImg.gameObject.SetActive(true);

        // A zero-duration tween defers the zoom sequence to its OnComplete and gives the back path
        // a tween to play.
        tweenerSelectNodeMission = DOTween.To(() => floatInitTween, x => floatInitTween = x, 10f, 0f).OnComplete(() =>
        {
            offlineView.enemyIconImg.DOFade(1, 1).OnComplete(() =>
            {
                offlineView.goBtnBack.SetActive(true);
            });

            this.rect.DOScale(new Vector3(1.5f, 1.5f, 1.0f), 0.45f);

            nodeMission.listNodeImage.ForEach(x =>
            {
                x.DOFade(0, 0.3f);
            });

            foreach (var nodeMissionVice in nodeMission.listGoNodeMissionVice)
            {
                nodeMissionVice.listNodeViceImage.ForEach(x =>
                {
                    x.gameObject.GetComponent<Image>().DOFade(0, 0.3f);
                });
            }

            // Node lines are hidden 0.1 s into the zoom.
            DOTween.To(() => floatTemp, x => floatTemp = x, 10f, 0.1f).OnComplete(() =>
            {
                nodeMission.nodeOneLine.SetActive(false);
                nodeMission.nodeTwoLine.SetActive(false);
            });

            // The node flies to the zoom position in 0.4 s and is hidden 0.15 s after it arrives.
            nodeMission.transform.DOMove(offlineView.zoomPosition.position, 0.4f).OnComplete(() =>
            {
                floatTemp = 0;
                DOTween.To(() => floatTemp, x => floatTemp = x, 10f, 0.15f).OnComplete(() =>
                {
                    nodeMission.gameObject.SetActive(false);
                });
            });
            // The panel slides to x = 0; the touch lock set earlier is released only when this
            // slide ends.
            rightUI.DOAnchorPos(new Vector2(0, rightUI.transform.localPosition.y), 0.45f).OnComplete(() =>
            {
                offlineView.goLockTouch.SetActive(false);
            });
            // Must be set before OnSetupMissionInfo, which reads it.
            this.idMissionVice = idMissionVice;
            OnSetupMissionInfo();
            offlineView.SetActiveUIMove(false);
        });
    }

    public void OnBackToSelectMission()
    {
        tweenerBackToSelectMission.Play();
        tweenerSelectNodeMission.Play();
        // Stops the enemy icon's pending fade-in so the fade-out below is not overridden.
        offlineView.enemyIconImg.DOKill();
        offlineView.isSelectCampaign = false;
        {
            float tweenFloat = 0;
            if (nodeMission != null)
            {
                goGroupAllCampaignInfo.SetActive(true);
                offlineView.goBtnBack.SetActive(false);
                offlineView.goLockTouch.SetActive(true);
                txtDescription.gameObject.SetActive(true);
                nodeMission.gameObject.SetActive(true);
                nodeMission.OnCheckNodeLine();

                // After 0.15 s the map scales back to 1, the node images fade in and the node
                // returns to nodeAnchoredPos; all nodes and lines reappear only once that move
                // ends.
                tweenerBackToSelectMission = DOTween.To(() => tweenFloat, x => tweenFloat = x, 10f, 0.15f).OnComplete(() =>
                {
                    nodeMission.imgOutline.gameObject.SetActive(true);
                    this.rect.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.45f).OnStart(() =>
                    {
                        nodeMission.listNodeImage.ForEach(x =>
                        {
                            x.DOFade(1, 0.5f);
                        });

                        foreach (var nodeMissionVice in nodeMission.listGoNodeMissionVice)
                        {
                            nodeMissionVice.listNodeViceImage.ForEach(x =>
                            {
                                x.gameObject.GetComponent<Image>().DOFade(1, 0.5f);
                            });
                        }
                        offlineView.enemyIconImg.DOFade(0, 0.5f);
                        nodeMission.transform.DOLocalMove(nodeMission.nodeAnchoredPos, 0.45f).OnComplete(() =>
                        {
                            foreach (NodeMission node in listNodeMission)
                            {
                                node.gameObject.SetActive(true);
                            }

                            foreach (var line in listLineRenderer)
                            {
                                line.gameObject.SetActive(true);
                            }
                            nodeMission.goBlockClick.SetActive(false);
                            offlineView.SetActiveUIMove(true);
                        });
                    });
                });
                // The panel slides back off-screen; the touch lock is released and home-view state
                // restored when it ends.
                rightUI.DOAnchorPos(new Vector2(rightUIWidth, rightUI.transform.localPosition.y), 0.45f).OnComplete(() =>
                {
                    offlineView.goLockTouch.SetActive(false);
                    offlineView.isBackHomeView = true;
                });
            }
        }
    }

    /// <summary>
    /// Reaches the same end state as OnBackToSelectMission, but sets positions, scale and alphas at
    /// once without animation.
    /// </summary>
    public void SetDefault()
    {
        if (nodeMission != null)
        {
            tweenerBackToSelectMission.Play();
            tweenerSelectNodeMission.Play();
            nodeMission.imgOutline.gameObject.SetActive(true);
            goGroupAllCampaignInfo.SetActive(true);
            this.rect.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            offlineView.goBtnBack.SetActive(false);
            offlineView.goLockTouch.SetActive(true);
            txtDescription.gameObject.SetActive(true);
            nodeMission.gameObject.SetActive(true);
            nodeMission.OnCheckNodeLine();
            nodeMission.listNodeImage.ForEach(x =>
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 1);
            });

            nodeMission.transform.localPosition = nodeMission.nodeAnchoredPos;

            foreach (var nodeMissionVice in nodeMission.listGoNodeMissionVice)
            {
                nodeMissionVice.listNodeViceImage.ForEach(x =>
                {
                    // A zero-duration fade sets the alpha to 1 immediately.
                    x.gameObject.GetComponent<Image>().DOFade(1, 0);
                });
            }

            // Enemy icon alpha goes to 0 so a later select fades it in from transparent.
            offlineView.enemyIconImg.color = new Color(offlineView.enemyIconImg.color.r, offlineView.enemyIconImg.color.g, offlineView.enemyIconImg.color.b, 0);

            foreach (NodeMission node in listNodeMission)
            {
                node.gameObject.SetActive(true);
            }

            foreach (var line in listLineRenderer)
            {
                line.gameObject.SetActive(true);
            }
            nodeMission.goBlockClick.SetActive(false);
            offlineView.SetActiveUIMove(true);
            offlineView.enemyIconImg.gameObject.SetActive(false);
            rightUI.anchoredPosition = new Vector2(rightUIWidth, rightUI.transform.localPosition.y);
            offlineView.goLockTouch.SetActive(false);
            offlineView.isBackHomeView = true;
        }
    }

    /// <summary>
    /// A non-zero idMissionVice wins; otherwise the selected node's mission id is used, so
    /// nodeMission must be set in that case.
    /// </summary>
    public void OnSetupMissionInfo()
    {
        if (idMissionVice != 0)
        {
            offlineView.missionInfoController.Setup(this, idMissionVice, configMapMission.id);
        }
        else
        {
            offlineView.missionInfoController.Setup(this, nodeMission.idMission, configMapMission.id);
        }
    }

    private void StatusDoneCampaign()
    {
        // Shows every node as done, for example "5/5" with a full bar for 5 nodes.
        txtRateComplete.text = (listNodeMission.Count + "/" + listNodeMission.Count).ToString();
        imgFillProgress.fillAmount = (float)listNodeMission.Count / (float)listNodeMission.Count;
        btnClaim.interactable = false;
        foreach (var item in listNodeMission)
        {
            item.StatusNodeComplete();
        }
    }

    private void StatusNextCampaign()
    {
        foreach (var item in listNodeMission)
        {
            item.StatusNodeLock();
        }

        // Shows zero progress, for example "0/5" with an empty bar, and locks every node.
        txtRateComplete.text = (0 + "/" + listNodeMission.Count).ToString();
        imgFillProgress.fillAmount = (float)0 / (float)listNodeMission.Count;
        btnClaim.interactable = false;
        txtFreeChestTime.fontSize = 40;
        txtFreeChestTime.text = "CLAIM";
    }

    private void StatusCurrentCampaign()
    {
        // For example, 3 mission entries over 5 nodes shows "3/5" with the bar at 0.6.
        txtRateComplete.text = (dicMissionData.Count + "/" + listNodeMission.Count).ToString();
        imgFillProgress.fillAmount = (float)dicMissionData.Count / (float)listNodeMission.Count;
        txtFreeChestTime.fontSize = 40;
        txtFreeChestTime.text = "CLAIM";
        // Claim is enabled only once the mission count reaches the node count; otherwise it stays
        // disabled as set in Setup.
        if (dicMissionData.Count >= listNodeMission.Count)
        {
            btnClaim.interactable = true;
        }
    }
}
