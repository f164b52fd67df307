/*
 * Holds achievement rows and turns their reward strings into RewardConfigData lists. The table
 * groups rows by achievementGroupDetail.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigAchievementRecord {
    public int id;
    public int achievementGroupDetail;
    public QuestType questType;
    public int questDetailID;
    public string rewardList;
    public int difficultStars;
    public string image_name;

    /// <summary>
    /// rewardList holds ';'-separated entries, each "amount,objectType,objectID". For example,
    /// "100,1,5;2,3,7" gives two rewards, the first with amount 100, type (ObjectType)1 and ID 5. A
    /// malformed number makes int.Parse throw.
    /// </summary>
    public List<RewardConfigData> GetListRewardData() {
        List<RewardConfigData> listData = new List<RewardConfigData>();

        var listRewardBuilder = rewardList.Split(new char[]{';'});
        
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

public class ConfigAchievement : BNDataTable<ConfigAchievementRecord>{
    /// <summary>
    /// Returns distinct group IDs in order of first appearance in records.
    /// </summary>
    public List<int> GetListAchievementGroupID() {
        var listGroupID = new List<int>();
        foreach (var item in records)
        {
            if(!listGroupID.Contains(item.achievementGroupDetail)){
                listGroupID.Add(item.achievementGroupDetail);
            }
        }

        return listGroupID;
    }

    public List<ConfigAchievementRecord> GetListQuestGroup(int idGroup){
        // Returns every row of one group, or an empty list when none match.
        return records.FindAll(config => config.achievementGroupDetail == idGroup);
    }
}
