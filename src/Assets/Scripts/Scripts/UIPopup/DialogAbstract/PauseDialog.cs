/*
 * Pauses the game while open by setting Time.timeScale to 0 in Setup and back to 1 in OnHide. It
 * shows the sound toggles and a sensitivity slider. Sensitivity is stored in PlayerPrefs at one
 * tenth of the slider value, then saved and applied to InputManager on hide. BackToHomeView hides
 * the dialog and settles the abandoned match the same way LoseDialog.Setup does, minus the
 * headshot cash. It then loads the Buffer scene and QuestView, with the same ad check.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class PauseDialog : BaseDialog
{
    public Slider sliderSensitivity;

    public Text txtSensitivity;

    public Toggle toggleBGM;
    public Toggle toggleSFX;

    /// <summary>
    /// Holds the stored value; the slider shows it multiplied by 10.
    /// </summary>
    private float sensitivity = 0;

    protected override void Awake()
    {
        base.Awake();
        // The lambda parameter shadows the field. "N0" drops decimals, so a slider value of 7.6
        // shows as "8".
        sliderSensitivity.onValueChanged.AddListener((sensitivity) =>
        {
            txtSensitivity.text = sensitivity.ToString("N0");
        });
    }

    public override void Setup(DialogParam param)
    {
        Time.timeScale = 0;
        toggleBGM.isOn = !SingletonMono<SoundManager>.instance.isMuteBGM;
        toggleSFX.isOn = !SingletonMono<SoundManager>.instance.isMuteSFX;
        // PlayerPrefs returns 0 when the key has never been saved, so the slider then starts at 0.
        sensitivity = PlayerPrefs.GetFloat("Sensitivity");
        // For example, a stored 0.5 puts the slider at 5.
        sliderSensitivity.value = sensitivity * 10f;
        txtSensitivity.text = sliderSensitivity.value.ToString("N0");
    }

    public void OnClickToggleBGM()
    {
        // Passes the negation of isOn, mirroring Setup, where isOn is the opposite of isMuteBGM.
        SingletonMono<SoundManager>.instance.OnToggleBGM(!toggleBGM.isOn);
    }

    public void OnClickToggleSFX()
    {
        SingletonMono<SoundManager>.instance.OnToggleSFX(!toggleSFX.isOn);
    }

    /// <summary>
    /// Restoring the time scale here resumes play. The slider is converted back, so 5 is saved and
    /// applied as 0.5.
    /// </summary>
    public override void OnHide()
    {
        Time.timeScale = 1;
        PlayerPrefs.SetFloat("Sensitivity", sliderSensitivity.value / 10f);

        InputManager.instance.SettingSensitive(sliderSensitivity.value / 10f);
    }

    public void HideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.PauseDialog, null);
    }

    /// <summary>
    /// Hides first, then deducts used grenades and kits, grants collected rewards, and consumes one
    /// of each support item while logging quest actions. No cash is credited.
    /// </summary>
    public void BackToHomeView()
    {
        HideDialog();
        CollectDataIngame collectDataIngame = MissionManager.instance.collectDataIngame;

        // A null result is only dereferenced when at least one grenade was used.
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

        // Each support item taken into the match costs one unit, as on a loss.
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

        // The ad plays only when countStartMissionToPlayADS has reached the threshold and
        // isWatchAdsDoubleCash is false; the counter then resets to 0.
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.QuestView, () => {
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
    /// The Android back key closes the pause dialog.
    /// </summary>
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        HideDialog();
    }
}
