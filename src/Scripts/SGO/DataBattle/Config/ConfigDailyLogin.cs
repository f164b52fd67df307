/*
 * Daily login rows, each able to expand its reward_list into RewardConfigData.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigDailyLoginRecord {
    public int id;
    public string day_name;
    public int day;
    //ex: amount,object type, object id;amount,object type, object id
    public string reward_list;  
    /// <summary>
    /// Splits on ';' and then on ','. For example, "500,2,1" yields one reward with amount 500,
    /// type (ObjectType)2 and ID 1. A trailing ';' leaves an empty entry, and int.Parse throws on
    /// it.
    /// </summary>
    public List<RewardConfigData> GetListRewardData() {
        List<RewardConfigData> listData = new List<RewardConfigData>();

        var listRewardBuilder = reward_list.Split(new char[]{';'});
        
        foreach (var data in listRewardBuilder)
        {
            var itemRewardDataConfig = data.Split(new char[]{','});
            var rewardData = new RewardConfigData() {
                rewardAmount = int.Parse(itemRewardDataConfig[0]),
                rewardObjectType = (ObjectType) int.Parse(itemRewardDataConfig[1]),
                rewardObjectID = int.Parse(itemRewardDataConfig[2])
            };
            
            listData.Add(rewardData);
        }

        return listData;
    }
}
public class ConfigDailyLogin : BNDataTable<ConfigDailyLoginRecord>{
}
