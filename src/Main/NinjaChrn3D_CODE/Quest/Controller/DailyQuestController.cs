/*
 * Shows the player's daily quests after boot data and a positive player level are available. Init
 * rebuilds the whole daily list from config once the stored creation day has ended, resets the
 * done count and claim flag, and saves. It then spawns one quest object for each entry not yet
 * rewarded. Each spawn saves the full daily data again, and QuestReward only raises the shared
 * reward event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyQuestController : SingletonMono<DailyQuestController>
{
	PlayerDailyQuestData playerDailyQuestData;
	
	public List<QuestData> listQuestData = new List<QuestData>();
	
	
	
	IEnumerator Start()
	{
		yield return new WaitUntil(() => SingletonMono<BootLoaderManager>.instance.isInitDataCompleted);

		yield return new WaitUntil(() => SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel > 0);
		
		playerDailyQuestData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyQuestData();
		
		Init();
	}
	
	void Init()
	{
		// The stored string is written with DateTime.ToString below, so it must parse with
		// DateTime.Parse under the same culture; a null or malformed value throws here.
		DateTime timeCreateQuest = DateTime.Parse(playerDailyQuestData.currentDateCreateQuest);
		// The cut-off is the last second of the creation day, so any time on a later calendar day
		// starts a new list, while times later the same day keep the old one.
		if(SingletonMono<GameTimestampManager>.instance.GetCurrentTime() > new DateTime(timeCreateQuest.Year, timeCreateQuest.Month, timeCreateQuest.Day, 23, 59, 59))
		{
			playerDailyQuestData.listDailyQuestData.Clear();

			List<ConfigDailyQuestRecord> listConfigDailyQuest =  ConfigManager.configDailyQuest.GetListConfigDailyQuest();
			foreach(ConfigDailyQuestRecord c in listConfigDailyQuest)
			{
				// Each config record gets a fresh entry with default progress 0 and default state;
				// old entries were cleared just above.
				playerDailyQuestData.listDailyQuestData.Add(new DailyQuestData{
					id = c.id,
				});
			}
			playerDailyQuestData.currentDateCreateQuest = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString();
			playerDailyQuestData.currentNumberDailyQuestDone = 0;
			playerDailyQuestData.isClaimSumQuest = false;
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
			SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyQuestData(playerDailyQuestData, (isOk) =>
			{
				SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			});
		}
		
		foreach(DailyQuestData d in playerDailyQuestData.listDailyQuestData)
		{
			// Rewarded entries are hidden, while Done and in-progress entries are still shown.
			if(d.questState == QuestState.Rewarded){
				continue;
			}
			ConfigDailyQuestRecord configDailyQuest = ConfigManager.configDailyQuest.GetRecord(d.id);
			
			
			QuestData questData = new QuestData();
			questData.questState = d.questState;
			questData.questType = configDailyQuest.quest_type;
			questData.questDetailID = configDailyQuest.quest_detail_id;
			// Daily entries start at 0 rather than -1, so quest objects keep the saved count as it
			// is.
			questData.progress = d.progress;
			questData.listQuestReward = configDailyQuest.GetListRewardData();
			
			CreateQuestObject(questData);
		}
	}
	
	void CreateQuestObject(QuestData questData, System.Action<QuestData> callbackAfterCreateQuest = null)
	{
		GameObject go = Instantiate(Resources.Load("QuestPrefabs/" + questData.questType, typeof(GameObject)), transform) as GameObject;
		QuestObject questObj = go.GetComponent<QuestObject>();
		questObj.SetData(questData);
		questObj.SetupQuestObject(callbackAfterCreateQuest);
		// The save runs after every object, so a list of N quests is saved N times, plus once more
		// after a reset.
		listQuestData.Add(questData);
		
		SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
		SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyQuestData(playerDailyQuestData, (isOk) =>
		{
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
		});
	}

	public void QuestReward(QuestData _questData, System.Action callback = null)
	{
		SingletonMono<QuestController>.instance.QuestReward(_questData);
	}
	
}
