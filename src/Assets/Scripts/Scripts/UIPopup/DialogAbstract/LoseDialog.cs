/*
 * Settles a lost mission and offers ways to leave. Setup logs whether the mission was new or
 * replayed. It credits headshot and multi-kill cash, doubled when a double-cash support item was
 * taken. It deducts the grenades and health kits used, grants the rewards collected during the
 * match, consumes one of each support item, and logs the matching quest actions. The buttons hide
 * the dialog and load the Buffer scene, then either switch view or start the battle again. Quit
 * and Upgrade may also show a video ad once enough missions have been started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class LoseDialog : BaseDialog
{
    public Text txtCashHeadShot;

    /// <summary>
    /// Recomputed from the match result on every Setup.
    /// </summary>
    private int totalCashHeadShot = 0;

    public override void Setup(DialogParam param)
    {
        // Starts the delayed lose sounds without blocking the settlement below.
        StartCoroutine("DelayTickLoseSFX");

        // The cast throws if the dialog is opened with any other parameter type.
        MissionResultDialogParam missionResuleDialogParam = (MissionResultDialogParam)param;

        int idCampaign = SingletonMono<GameManager>.instance.currentMatchData.idCampaign;
        int idMission = SingletonMono<GameManager>.instance.currentMatchData.currentIdMission;

        // Nothing is logged when the campaign has no stored data. Otherwise the event is NEW when
        // the mission has no stored entry yet, and OLD when it does.
        if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(idCampaign)))
        {
            if (!SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission)))
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("MISSION_NEW_PLAY_LOSE", "idMission", idMission);
            }
            else
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("MISSION_OLD_PLAY_LOSE", "idMission", idMission);
            }
        }

        totalCashHeadShot = 0;
        // For example, 3 headshots plus 2 multi-kills with a headShotReward of 10 gives (3 + 2) *
        // 10 = 50.
        totalCashHeadShot = (missionResuleDialogParam.totalHeadShoot + missionResuleDialogParam.totalMultiKill) * ConfigManager.configDefault.headShotReward;
        // Must run after the assignment above, which would otherwise overwrite the doubled value;
        // 50 becomes 100 with a double-cash item.
        CheckHaveItemSupport();

        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        // The change is requested even when the total is 0.
        SingletonMono<DataAPIManager>.instance.ChangeItemAmount(ItemType.cash, totalCashHeadShot, (isOk) =>
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
        });

        txtCashHeadShot.gameObject.SetActive(false);
        // The label only shows when some headshot cash was earned.
        if (totalCashHeadShot != 0)
        {
            txtCashHeadShot.gameObject.SetActive(true);
        }
        txtCashHeadShot.text = "TOTAL CASH HEADSHOT: " + totalCashHeadShot;

        CollectDataIngame collectDataIngame = MissionManager.instance.collectDataIngame;

        // Find returns null when no grenade record exists; the result is only dereferenced below
        // when at least one grenade was used.
        ConfigItemBattleRecord itemBattleGrenade = ConfigManager.configItemBattle.records.Find(x => x.item_function_type == ItemFunctionType.grenade);
        if(collectDataIngame.countUseItemGrenade > 0)
        {
            // The player's owned grenade entry is looked up by the config id converted to a
            // storage key.
            ItemBattleData itemGrenadeData = SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(itemBattleGrenade.id)];
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            // A negative amount deducts the grenades used, for example -2 after two throws.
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

        // Rewards picked up during the match are granted even though the mission was lost.
        foreach (RewardData rw in collectDataIngame.listRewardData)
        {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(rw, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        // Each support item taken into the match costs one unit and counts as one UseItem quest
        // action.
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



        // One UseItem quest action is logged per grenade thrown, so 3 throws log 3 actions.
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

        // Kill actions gathered during the match are forwarded to the quest system as they are.
        foreach (QuestActionKillEnemyData data in collectDataIngame.listQuestActionKillEnemyData)
        {
            SingletonMono<QuestController>.instance.LogQuest(data);
        }

        // Base setup runs last, after all the settlement requests above have been made.
        base.Setup(param);
    }

    /// <summary>
    /// Doubles the current total in place, so it must be called exactly once after the total is
    /// computed; a second call would quadruple it.
    /// </summary>
    public void CheckHaveItemSupport()
    {
        if (SingletonMono<GameManager>.instance.currentMatchData.listItemSupport.Exists(item => item.itemFunctionType == ItemFunctionType.double_cash))
        {
            totalCashHeadShot = totalCashHeadShot * 2;
        }
    }

    /// <summary>
    /// The wave-lose sound plays at 0.5 s and the tick sound at 1.5 s after Setup.
    /// </summary>
    IEnumerator DelayTickLoseSFX()
    {
        yield return new WaitForSeconds(0.5f);
        SingletonMono<SoundManager>.instance.WaveLoseSFX();
        yield return new WaitForSeconds(1f);
        SingletonMono<SoundManager>.instance.TickLoseSFX();
    }

    /// <summary>
    /// Touch is blocked before the scene load. The ad plays only when countStartMissionToPlayADS
    /// has reached the configured threshold and isWatchAdsDoubleCash is false; the counter is then
    /// reset to 0.
    /// </summary>
    public void OnClickQuit()
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(true);
        HideDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView, ()=> {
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

    /// <summary>
    /// Same flow as OnClickQuit, but it lands on WeaponView instead of QuestView.
    /// </summary>
    public void OnClickGoUpgrade()
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(true);
        HideDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.WeaponView, () => {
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

    /// <summary>
    /// Goes through the Buffer scene before calling PlayBattle again, with no view switch and no ad
    /// check.
    /// </summary>
    public void OnClickTryAgain()
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(true);
        HideDialog();
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<GameManager>.instance.PlayBattle();
        });
    }

    public void HideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.LoseDialog, null);
    }

    /// <summary>
    /// The Android back key behaves like the Quit button.
    /// </summary>
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        OnClickQuit();
    }
}
