/*
 * Runs a win quest that counts WinMission actions passing the config's filters. The filters are a
 * minimum remaining health percent, a required weapon type looked up from the winning weapon's
 * config, and a grenade requirement. Setup subscribes to the quest controller, copies the target
 * num_win, name and description into the quest data, and sets the starting state. Each accepted
 * win adds one and saves before completion is checked.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestWinMission : QuestObject
{
    /// <summary>
    /// Config row with the target and the optional filters.
    /// </summary>
    ConfigQuestWinMissionRecord configQuestWinMission;
    /// <summary>
    /// Holds the most recent win action, cast in the handler and read only there.
    /// </summary>
    QuestActionWinMissionData actionWinMissionData;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestWinMission = ConfigManager.configQuestWinMission.GetRecord(questData.questDetailID);

        // Negative saved progress is clamped to zero.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestWinMission.num_win;
        questData.questDescription = configQuestWinMission.description;
        questData.questName = configQuestWinMission.quest_name;

        if (questData.progress >= configQuestWinMission.num_win)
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
        if (data.questActionType == QuestActionType.WinMission)
        {
            // WinMission actions must carry QuestActionWinMissionData or this cast throws.
            actionWinMissionData = (QuestActionWinMissionData)data;

            // A remain_hp_percent of 0 or less turns this check off. Example: with 50, a win at 49
            // percent health is rejected and one at 50 counts.
            if (configQuestWinMission.remain_hp_percent > 0 && actionWinMissionData.percentRemainHealth < configQuestWinMission.remain_hp_percent)
            {
                return;
            }

            // The weapon filter applies only when a type is set, and it needs the winning weapon's
            // config to resolve its type.
            if (configQuestWinMission.weapon_type != ConstantData.WeaponType.None)
            {
                ConfigWeaponRecord _configWeapon = ConfigManager.configWeapon.GetRecord(actionWinMissionData.idWeapon);

                // A weapon ID with no config record is rejected instead of being treated as a
                // match.
                if (_configWeapon == null)
                {
                    return;
                }

                if (configQuestWinMission.weapon_type != _configWeapon.weaponType)
                {
                    return;
                }
            }

            // Grenade use is required only when the config asks for it; wins with a grenade still
            // count otherwise.
            if (configQuestWinMission.is_grenade == true)
            {
                if (configQuestWinMission.is_grenade == true && actionWinMissionData.isGrenade == false)
                {
                    return;
                }
            }

            // A win that passes every filter adds one to progress.
            UpdateProgress();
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
        // Incremented before the save; DoneQuest runs only after a successful save at or above
        // num_win.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestWinMission.num_win)
                {
                    DoneQuest();
                }
            }
        });
    }
}
