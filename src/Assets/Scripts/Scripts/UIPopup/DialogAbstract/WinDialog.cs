using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class WinDialog : BaseDialog
{
    public Text txtCashHeadShot;

    [Header("Reward of the mission")]
    public RectTransform containerReward;
    public GameObject prefabReward;
    private List<PrefabReward> listPrefabReward = new List<PrefabReward>();

    private int totalCashHeadShot = 0;

    public override void Setup(DialogParam param)
    {
        StartCoroutine("DelayTickWinSFX");

        MissionResultDialogParam missionResuleDialogParam = (MissionResultDialogParam)param;

        int idCampaign = SingletonMono<GameManager>.instance.currentMatchData.idCampaign;
        int idMission = SingletonMono<GameManager>.instance.currentMatchData.currentIdMission;

        bool isNewMission = !SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission));
        if (isNewMission)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("MISSION_NEW_PLAY_WIN", "idMission", idMission);
        }
        else
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("MISSION_OLD_PLAY_WIN", "idMission", idMission);
        }

        totalCashHeadShot = missionResuleDialogParam.totalCashHeadShoot;
        CheckHaveItemSupport();

        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.ChangeItemAmount(ItemType.cash, totalCashHeadShot, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });

        txtCashHeadShot.gameObject.SetActive(false);
        if (totalCashHeadShot != 0)
        {
            txtCashHeadShot.gameObject.SetActive(true);
        }
        txtCashHeadShot.text = "TOTAL CASH HEADSHOT: " + totalCashHeadShot;

        CollectDataIngame collectDataIngame = MissionManager.instance.collectDataIngame;

        ConfigItemBattleRecord itemBattleGrenade = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.grenade);
        if (collectDataIngame.countUseItemGrenade > 0)
        {
            ItemBattleData itemGrenadeData = SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(itemBattleGrenade.id)];
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.item_battle, itemGrenadeData.id, -collectDataIngame.countUseItemGrenade, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        ConfigItemBattleRecord itemBattleHP = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.hp_buff);
        if (collectDataIngame.countUseItemHealthKit > 0)
        {
            ItemBattleData itemHPData = SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(itemBattleHP.id)];
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.item_battle, itemHPData.id, -collectDataIngame.countUseItemHealthKit, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        foreach (RewardData rw in collectDataIngame.listRewardData)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(rw, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        foreach (ItemBattleData item in SingletonMono<GameManager>.instance.currentMatchData.listItemSupport)
        {
            SingletonMono<DataAPIManager>.instance.ChangeObjectDataAmount(ObjectType.item_battle, item.id, -1, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });

            SingletonMono<QuestController>.instance.LogQuest(new QuestActionUseItemData()
            {
                questActionType = QuestActionType.UseItem,
                idItem = item.id
            });
        }

        for (int i = 0; i < collectDataIngame.countUseItemGrenade; i++)
        {
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionUseItemData()
            {
                questActionType = QuestActionType.UseItem,
                idItem = itemBattleGrenade.id
            });
        }

        for (int i = 0; i < collectDataIngame.countUseItemHealthKit; i++)
        {
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionUseItemData()
            {
                questActionType = QuestActionType.UseItem,
                idItem = itemBattleHP.id
            });
        }

        foreach (QuestActionKillEnemyData data in collectDataIngame.listQuestActionKillEnemyData)
        {
            SingletonMono<QuestController>.instance.LogQuest(data);
        }

        // The reward of the first win, else the replay reward
        ConfigMissionRecord configMission = ConfigManager.configMission.GetRecord(idMission);
        List<RewardConfigData> lsReward = isNewMission ? configMission.GetListRewardData() : configMission.GetListRewardReplayData();

        listPrefabReward.ForEach(ls => { ls.gameObject.SetActive(false); });
        for (int n = listPrefabReward.Count; n < lsReward.Count; n++)
        {
            GameObject go = Instantiate(prefabReward, containerReward, false);
            listPrefabReward.Add(go.GetComponent<PrefabReward>());
        }

        for (int j = 0; j < lsReward.Count; j++)
        {
            RewardData rewardData = SingletonMono<RewardController>.instance.GetRewardData(lsReward[j].rewardObjectType, lsReward[j].rewardObjectID, lsReward[j].rewardAmount, lsReward[j].rewardAmount);
            listPrefabReward[j].gameObject.SetActive(true);
            listPrefabReward[j].Setup(rewardData.spriteReward, rewardData.amountReward);

            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(rewardData, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        // The campaign quest counts only missions not yet won, so it is told before the win is stored
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionCampaignData()
        {
            questActionType = QuestActionType.Campaign,
            idCampaign = idCampaign,
            idMission = idMission
        });
        SingletonMono<CheckQuestWinMissonWithWeapon>.instance.CheckDoneQuest();
        SingletonMono<DataAPIManager>.instance.WinMission(idCampaign, idMission, 3);

        base.Setup(param);
    }

    public void CheckHaveItemSupport()
    {
        if (SingletonMono<GameManager>.instance.currentMatchData.listItemSupport.Exists(item => item.itemFunctionType == ItemFunctionType.double_cash))
        {
            totalCashHeadShot = totalCashHeadShot * 2;
        }
    }

    IEnumerator DelayTickWinSFX()
    {
        yield return new WaitForSeconds(0.5f);
        SingletonMono<SoundManager>.instance.WaveEndSFX();
        yield return new WaitForSeconds(1f);
        SingletonMono<SoundManager>.instance.TickInfoSFX();
    }

    public void OnClickBack()
    {
        BackToView(ViewIndex.QuestView);
    }

    public void OnClickNext()
    {
        BackToView(ViewIndex.OfflineView);
    }

    public void OnClickReplay()
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(true);
        HideDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<GameManager>.instance.PlayBattle();
        });
    }

    private void BackToView(ViewIndex viewIndex)
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(true);
        HideDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(viewIndex, () =>
            {
                if (SingletonMono<GameManager>.instance.countStartMissionToPlayADS >= ConfigManager.configDefault.numberStartMissionToPlayADS && !SingletonMono<GameManager>.instance.isWatchAdsDoubleCash)
                {
                    SingletonMono<SystemUIControl>.instance.DelayOffLoading(5f);
                    ManualSingletonMono<AdsManager>.instance.ShowVideo((result) =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });
                    SingletonMono<GameManager>.instance.countStartMissionToPlayADS = 0;
                }
            });
        });
    }

    public void HideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.WinDialog, null);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        OnClickBack();
    }
}
