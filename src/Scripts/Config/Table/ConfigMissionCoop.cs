/*
 * Holds co-op mission rows belonging to a tower, tagged by an is_campaign integer. Each row has
 * its own reward list and a tower reward list, both in the "amount,type,id;..." format. The table
 * returns all rows for one tower and tag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigMissionCoopRecord
{
    public int id;
    public string mission_name;
    public string description;
    /// <summary>
    /// Stored as an int rather than a bool; GetListNodeTower compares it by exact value.
    /// </summary>
    public int is_campaign;
    public int tower_id;
    public int battle_id;
    public int mission_detail_id;
    public int mission_dif;
    public string reward_list;
    public string tower_reward_list;

    /// <summary>
    /// Parses reward_list; each ';' entry needs three integer fields.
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
    /// Parses tower_reward_list in the same three-field format, independently of reward_list.
    /// </summary>
    public List<RewardConfigData> GetListTowerRewardData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = tower_reward_list.Split(';');
        foreach (var rewardData in listRewardData)
        {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) });
        }

        return lsRewardConfig;
    }
}

public class ConfigMissionCoop: BNDataTable<ConfigMissionCoopRecord>
{
    /// <summary>
    /// Matches tower_id and is_campaign exactly, and keeps the table's row order.
    /// </summary>
    public List<ConfigMissionCoopRecord> GetListNodeTower(int tower_id_, int is_campaign_)
    {
        return records.FindAll(config => config.tower_id == tower_id_ && config.is_campaign == is_campaign_);
    }
}
