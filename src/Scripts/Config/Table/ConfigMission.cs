/*
 * Holds mission rows linking a battle and a mission detail id to a difficulty factor, reward lists
 * and recommended weapons. The text fields are parsed on demand, and each getter builds a new list
 * on every call. The description is split into lines, the two reward strings use the
 * "amount,type,id;..." format, and recommend_gun_type is a comma-separated list of WeaponType
 * values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigMissionRecord
{
    public int id;
    public string missionName;
    public string description;
    public string image_name;
    public int battleID;
    public int missionDetailID;
    public float missionDifferentFactor;
    public string rewardList;
    public string reward_list_replay;
    public string recommend_gun_type;

    /// <summary>
    /// Every ';' piece is kept as-is, including empty ones. For example, "a;;b" gives three
    /// strings, and an empty description gives one empty string.
    /// </summary>
    public List<string> GetListDescription()
    {
        List<string> lsDescription = new List<string>();
        string[] listDescription = description.Split(';');
        foreach (var des in listDescription)
        {
            lsDescription.Add(des);
        }

        return lsDescription;
    }

    /// <summary>
    /// Each ';' entry needs integer amount, type and id fields. For example, "200,0,1;1,3,7" gives
    /// two rewards.
    /// </summary>
    public List<RewardConfigData> GetListRewardData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = rewardList.Split(';');
        foreach (var rewardData in listRewardData) {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2])});
        }

        return lsRewardConfig;
    }

    /// <summary>
    /// Parses reward_list_replay in the same format as rewardList, so both strings must follow the
    /// three-field layout.
    /// </summary>
    public List<RewardConfigData> GetListRewardReplayData()
    {
        List<RewardConfigData> lsRewardConfig = new List<RewardConfigData>();
        string[] listRewardData = reward_list_replay.Split(';');
        foreach (var rewardData in listRewardData)
        {
            var data = rewardData.Split(',');
            lsRewardConfig.Add(new RewardConfigData() { rewardAmount = int.Parse(data[0]), rewardObjectType = (ObjectType)int.Parse(data[1]), rewardObjectID = int.Parse(data[2]) });
        }

        return lsRewardConfig;
    }

    /// <summary>
    /// Unlike the reward strings, this list uses ',' as its only separator. Each piece goes to
    /// Enum.Parse, which accepts a WeaponType member name or its numeric value and throws on
    /// anything else.
    /// </summary>
    public List<WeaponType> GetListRecommendWeapon()
    {
        List<WeaponType> lsRecommendWeapon = new List<WeaponType>();

        string[] listRecommendWeapon = recommend_gun_type.Split(',');
        foreach (var rewardData in listRecommendWeapon)
        {
            lsRecommendWeapon.Add((WeaponType)Enum.Parse(typeof(WeaponType), rewardData));
        }

        return lsRecommendWeapon;
    }
}

public class ConfigMission : BNDataTable<ConfigMissionRecord>
{
    
}
