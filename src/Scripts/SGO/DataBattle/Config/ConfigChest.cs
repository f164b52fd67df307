/*
 * Chest definitions that can parse their slot list and their opening rewards. The table filters
 * chests by ChestType.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigChestRecord {
    public int id;
    public string chest_name;
    public string description;
    public string prefab_name;
    public ChestType chest_type;
    public string item_open;
    public int time_free;
    public bool watch_ad;
    public string chest_slot_list;

    /// <summary>
    /// chest_slot_list holds comma-separated ints, so "3,4,5" gives [3,4,5]. An empty string splits
    /// to [""] and int.Parse throws.
    /// </summary>
    public List<int> GetListChestSlot() {
        var listBuilder = new List<int>();
        var listDataBuilder = chest_slot_list.Split(new char[]{','});

        foreach (var data in listDataBuilder)
        {
            listBuilder.Add(int.Parse(data));
        }

        return listBuilder;
    }

    /// <summary>
    /// item_open uses the shared reward format: entries separated by ';', each holding
    /// "amount,objectType,objectID". An entry with fewer than three fields throws.
    /// </summary>
    public List<RewardConfigData> ItemOpendData() {
        var listData = new List<RewardConfigData>();
        var listBuilder = item_open.Split(new char[]{';'});
        foreach (var data in listBuilder)
        {
            var listRewardDataBuilder = data.Split(new char[]{','});
            var rewardData = new RewardConfigData() {
                rewardAmount = int.Parse(listRewardDataBuilder[0]),
                rewardObjectType = (ObjectType) int.Parse(listRewardDataBuilder[1]),
                rewardObjectID = int.Parse(listRewardDataBuilder[2]),
            };

            listData.Add(rewardData);
        }

        return listData;
    }
}

public class ConfigChest : BNDataTable<ConfigChestRecord> {
    /// <summary>
    /// Returns an empty list when no chest has that type.
    /// </summary>
    public List<ConfigChestRecord> GetListConfig(ChestType chestType){
        return records.FindAll(config => config.chest_type == chestType);
    }
}
