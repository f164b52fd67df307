/*
 * Runs a kill quest that counts only the kills matching every filter in its config record: enemy
 * type, enemy ID, grenade, headshot and multi-kill size. Setup subscribes to the quest controller,
 * copies the target num_kill, name and description into the quest data, and sets Done or
 * InProgress from saved progress. Each accepted kill adds one and saves. For one-time-play
 * configs, every in-game trigger resets progress to zero, so the target has to be reached between
 * two such triggers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestKillEnemy : QuestObject
{
    /// <summary>
    /// Config row whose fields act as filters on incoming kill actions and whose num_kill is the
    /// target.
    /// </summary>
    ConfigQuestKillEnemyRecord configQuestKillEnemy;

    public override void SetupQuestObject(Action<QuestData> callbackAfterCreateQuest = null)
    {
        SingletonMono<QuestController>.instance.onQuestCollectDataHandle += QuestCollectDataHandle;
        SingletonMono<QuestController>.instance.triggerQuestEvent += TriggerQuest;
        SingletonMono<QuestController>.instance.rewardQuestEvent += RewardQuest;

        configQuestKillEnemy = ConfigManager.configQuestKillEnemy.GetRecord(questData.questDetailID);

        // Negative saved progress becomes zero before the state is chosen.
        if (questData.progress < 0)
        {
            questData.progress = 0;
        }
        questData.questCondition = configQuestKillEnemy.num_kill;
        questData.questDescription = configQuestKillEnemy.description;
        questData.questName = configQuestKillEnemy.quest_name;


        if (questData.progress >= configQuestKillEnemy.num_kill)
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
        if (data.questActionType == QuestActionType.KillEnemy)
        {
            // KillEnemy actions are expected to carry QuestActionKillEnemyData; any other type
            // would throw InvalidCastException here.
            QuestActionKillEnemyData questActionKillEnemyData = (QuestActionKillEnemyData)data;

            // An enemy_type of None accepts every enemy type; any other value demands an exact
            // match.
            if (configQuestKillEnemy.enemy_type != ConstantData.EnemyType.None && configQuestKillEnemy.enemy_type != questActionKillEnemyData.enemyType)
            {
                return;
            }

            // An enemy_id of 0 or less accepts any enemy; a positive ID must equal the killed
            // enemy's ID.
            if (configQuestKillEnemy.enemy_id > 0 && configQuestKillEnemy.enemy_id != questActionKillEnemyData.idEnemy)
            {
                return;
            }

            // A grenade is required only when the config asks for it; a grenade kill still counts
            // for a quest that does not require one.
            if (configQuestKillEnemy.is_grenade == true && questActionKillEnemyData.isGrenade == false)
            {
                return;
            }

            // The same one-way rule applies to headshots.
            if (configQuestKillEnemy.is_headshot == true && questActionKillEnemyData.isHeadshot == false)
            {
                return;
            }

            // Each multi-kill flag demands an exact count: double needs 2, triple needs 3 and
            // ultra needs 4. For example, with isTripleKill set, a multipleKill of 4 is rejected.
            // With two flags set, no single kill can meet both, so none is counted.
            if ((configQuestKillEnemy.isDoubleKill == true && questActionKillEnemyData.multipleKill != 2) ||
                (configQuestKillEnemy.isTripleKill == true && questActionKillEnemyData.multipleKill != 3) ||
                (configQuestKillEnemy.isUltraKill == true && questActionKillEnemyData.multipleKill != 4))
            {
                return;
            }

            // Each kill that passes every filter adds one to progress.
            UpdateProgress(1);
        }
    }

    protected override void TriggerQuest(QuestTriggerType triggerType)
    {
        if (triggerType != QuestTriggerType.InGameTrigger)
        {
            return;
        }

        // Resets progress on an in-game trigger and saves it with no callback, so the reset itself
        // never completes the quest.
        if (configQuestKillEnemy.isOneTimePlay)
        {
            questData.progress = 0;
            SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData);
        }
    }

    void UpdateProgress(int number)
    {
        // Progress rises by one and is saved; DoneQuest runs only after a successful save once
        // progress reaches num_kill.
        questData.progress += 1;
        SingletonMono<DataAPIManager>.instance.UpdateStateQuest(questData, (bool isOk) =>
        {
            if (isOk)
            {
                if (questData.progress >= configQuestKillEnemy.num_kill)
                {
                    DoneQuest();
                }
            }
        });
    }
}
