/*
 * Daily quest rows that parse their rewards, plus a table method that picks one quest per slot.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigDailyQuestRecord {
    public int id;
    public int slot;
    public QuestType quest_type;
    public int quest_detail_id;
    //ex: amount,object type, object id;amount,object type, object id
    public string reward_list;  
    /// <summary>
    /// Uses the shared reward format: ';' between entries and "amount,objectType,objectID" inside
    /// each.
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
public class ConfigDailyQuest : BNDataTable<ConfigDailyQuestRecord> {
    /// <summary>
    /// Walks records in order. The first time a slot value appears, it collects every row with that
    /// slot and adds the one picked by HelperMethods.GetRandomObjectInList. The result holds one
    /// row per distinct slot, in first-seen order. For example, slots [1,1,2] give two picks: one
    /// from the two slot-1 rows, then the slot-2 row.
    /// </summary>
    public List<ConfigDailyQuestRecord> GetListConfigDailyQuest(){
        var listData = new List<ConfigDailyQuestRecord>();
        
        foreach (var configQuest in records)
        {
            bool isExistRecordInList = listData.Exists(config => config.slot == configQuest.slot);

            if(!isExistRecordInList){
                var listRecordSameSlot = records.FindAll(config => config.slot == configQuest.slot);
                listData.Add(HelperMethods.GetRandomObjectInList(listRecordSameSlot));
            }
        }

        return listData;
    }
}
