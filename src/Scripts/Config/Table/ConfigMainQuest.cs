/*
 * Holds main-quest rows grouped by slot, each pointing to a quest type and detail id. Each row
 * carries a reward list and a finish price stored as text, and parses them into RewardConfigData
 * objects. The table filters rows by slot, with or without the loop flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One parsed reward or price: an amount, an ObjectType cast from an integer, and an object id.
/// </summary>
[Serializable]
public class RewardConfigData {
    public int rewardAmount;
    public ObjectType rewardObjectType;
    public int rewardObjectID;
}

[Serializable]
public class ConfigMainQuestRecord
{
    public int id;
    public int slot;
    public bool is_loop;
    public QuestType quest_type;
    public int quest_detail_id;
    public string reward_list;
    public string finish_price;

    /// <summary>
    /// Entries are split on ';' and fields on ','. Each entry needs at least three integers
    /// (amount, type, id); fields past the third are ignored. For example, "100,1,0;5,2,3" gives
    /// two rewards. An empty string fails in int.Parse.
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

    /// <summary>
    /// Parses a single "amount,type,id" entry with the same field order as the reward list. With
    /// fewer than three fields, the indexing throws.
    /// </summary>
    public RewardConfigData GetFinishPriceData()
    {
        string[] data = finish_price.Split(',');
        RewardConfigData rewardConfig = new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) };
        return rewardConfig;
    }
}

public class ConfigMainQuest : BNDataTable<ConfigMainQuestRecord>
{
    public List<ConfigMainQuestRecord> GetListConfigBySlot(int _slot)
    {
        return records.FindAll(config => config.slot == _slot);
    }

    /// <summary>
    /// Unlike GetListConfigBySlot, this also requires is_loop to equal the given flag.
    /// </summary>
    public List<ConfigMainQuestRecord> GetListLoopConfigBySlot(int _slot, bool _is_loop)
    {
        return records.FindAll(config => config.slot == _slot && config.is_loop == _is_loop);
    }
}
