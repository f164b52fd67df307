/*
 * Holds campaign map rows. Each row has a reward list and a mission_list string, in which ';'
 * separates groups and each group is a main mission id followed by optional comma-separated extra
 * ids. The getters parse these strings on every call; nothing is cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigMapMissionRecord
{
    public int id;
    public string campaign_name;
    public string description;
    public string mission_list;
    public string prefab_campaign;
    public string reward_list;

    /// <summary>
    /// Each ';' entry must supply amount, object type and object id as integers. For example,
    /// "50,1,0" gives one reward.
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
    /// Keeps only the first field of each group. For example, "10,11,12;20" gives [10, 20].
    /// </summary>
    public List<int> GetListMissionID()
    {
        List<int> lsMissionID = new List<int>();
        string[] listMission = mission_list.Split(';');
        foreach (var mission in listMission)
        {
            var data = mission.Split(',');
            lsMissionID.Add(int.Parse(data[0]));
        }

        return lsMissionID;
    }

    /// <summary>
    /// Collects the fields after the first in every group whose first field equals id. For
    /// "10,11,12;20", id 10 gives [11, 12], while 20 or an absent id gives an empty list. Repeated
    /// groups with the same id are concatenated.
    /// </summary>
    public List<int> GetListMissionVicesByID(int id)
    {
        List<int> lsMissionVice = new List<int>();
        string[] listMission = mission_list.Split(';');
        foreach (var mission in listMission)
        {
            var data = mission.Split(',');
            if (int.Parse(data[0]) == id)
            {
                for (int i = 1; i < data.Length; i++)
                {
                    lsMissionVice.Add(int.Parse(data[i]));
                }
            }
        }

        return lsMissionVice;
    }
}

public class ConfigMapMission : BNDataTable<ConfigMapMissionRecord>
{
    
}
