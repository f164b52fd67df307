/*
 * Holds rows that map a quest count (num_quest) to a reward list, and parses that list into
 * RewardConfigData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigMainQuestRewardRecord
{
    public int id;
    public int num_quest;
    public string reward_list;

    /// <summary>
    /// Uses the same "amount,type,id;..." format as the main-quest rewards; each entry needs three
    /// integer fields.
    /// </summary>
    public List<RewardConfigData> GetListRewardData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = reward_list.Split(';');
        foreach (var rewardData in listRewardData)
        {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) });
        }

        return lsRewardConfig;
    }
}

public class ConfigMainQuestReward : BNDataTable<ConfigMainQuestRewardRecord>
{
   
}
