/*
 * Holds PvP rows for each battle, with a match count and three strings that all use the
 * "amount,type,id;..." format: ticket, ticket_price and reward_list. Each getter parses one of
 * these strings into RewardConfigData on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigPvPRecord
{
    public int id;
    public string description;
    public int battle_id;
    public string ticket;
    public string ticket_price;
    public int num_match;
    public string reward_list;

    /// <summary>
    /// Parses the ticket string as reward entries. For example, "1,4,0" gives amount 1, object type
    /// 4 and id 0.
    /// </summary>
    public List<RewardConfigData> GetListTicketRewardData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = ticket.Split(';');
        foreach (var rewardData in listRewardData)
        {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) });
        }

        return lsRewardConfig;
    }

    /// <summary>
    /// Parses ticket_price in the same three-field format; an empty string makes int.Parse throw.
    /// </summary>
    public List<RewardConfigData> GetListTicketPriceRewardData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = ticket_price.Split(';');
        foreach (var rewardData in listRewardData)
        {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) });
        }

        return lsRewardConfig;
    }

    /// <summary>
    /// Parses reward_list; every ';' entry must have at least three integer fields.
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
public class ConfigPvP : BNDataTable<ConfigPvPRecord>
{
    
}
