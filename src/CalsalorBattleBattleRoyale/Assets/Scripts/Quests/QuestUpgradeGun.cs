/*
 * Runs a quest to upgrade one weapon to the config's gun_level. Setup reads the weapon's current
 * level from the player's available weapons, or uses 1 if the weapon is not owned. That level
 * seeds progress only when none was saved, and it decides the starting state. Each upgrade action
 * for the configured weapon adds one and saves, with completion checked in the save callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestUpgradeGun : QuestObject
{
    /// <summary>
    /// Config row naming the weapon and the target level.
    /// </summary>
    ConfigQuestUpgradeGunRecord configQuestUpgradeGun;
    /// <summary>
    /// Weapon level found during setup; used only to seed missing progress.
    /// </summary>
    int numberLevelWeapon;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestUpgradeGun = ConfigManager.configQuestUpgradeGun.GetRecord(questData.questDetailID);

        // The dictionary key comes from DataKeyUtilites.ToKey on the configured weapon ID and is
        // looked up once to test and once to read.
        if (SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(configQuestUpgradeGun.weapon_id)))
        {
            numberLevelWeapon = SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData()[DataKeyUtilites.ToKey(configQuestUpgradeGun.weapon_id)].level;
        }
        else
        {
            // An unowned weapon counts as level 1.
            numberLevelWeapon = 1;
        }


        // Only a negative, unsaved progress is seeded; an existing saved value is kept even if the
        // weapon's real level differs.
        if (questData.progress < 0)
        {
            questData.progress = numberLevelWeapon;
        }

        questData.questCondition = configQuestUpgradeGun.gun_level;
        questData.questDescription = configQuestUpgradeGun.description;
        questData.questName = configQuestUpgradeGun.quest_name;


        // Example: gun_level 5 with the weapon at level 3 gives progress 3, InProgress; two
        // matching upgrades reach 5 and finish the quest.
        if (questData.progress >= configQuestUpgradeGun.gun_level)
        {
            questData.questState = QuestState.Done;
        }
        else
        {
            questData.questState = QuestState.InProgress;
        }

        callbackAfterCreateQuest?.Invoke(questData);
    }

    protected override void QuestCollectDataHandle(QuestActionData data)
    {
        if (data.questActionType == QuestActionType.UpgradeGun)
        {
            // UpgradeGun actions must carry QuestActionUpgradeGunData or the cast throws.
            QuestActionUpgradeGunData actionUpgradeGunData = (QuestActionUpgradeGunData)data;
            // Upgrades to any other weapon are ignored.
            if (configQuestUpgradeGun.weapon_id == actionUpgradeGunData.idWeapon)
            {
                UpdateProgress();
            }
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        if (triggerType != QuestTriggerType.InGameTrigger)
        {
            return;
        }
    }

    void UpdateProgress()
    {
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestUpgradeGun.gun_level)
                {
                    DoneQuest();
                }
            }
        });
    }
}
