/*
 * Chooses the goods for one market slot from the config tables and passes the pick to
 * ShopViewShowGoods.CreateItemMarket. Setup reads the record's random_type and runs one of three
 * strategies. One draws from weighted normal records. Another filters records by what the player
 * owns and weights them by user level. The third does the same, then rolls a final chance that
 * depends on how many of the item the player already holds. The chosen record is kept in the
 * matching field.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketController : MonoBehaviour
{
    private ShopViewShowGoods shopViewShowGoods;
    private ConfigMarketRecord configMarket;

    private ConfigRandomByUserLVRecord configRandomByUserLV;
    private ConfigRandomByUserLVCollRecord configRandomByUserLVColl;
    private ConfigRandomNormalRecord configRandomNormal;

    /// <summary>
    /// idItem is only forwarded to CreateItemMarket to identify the slot; no other use of it is
    /// made here.
    /// </summary>
    public void Setup(int idItem, ConfigMarketRecord configMarket_, ShopViewShowGoods shopViewShowGoods_)
    {
        shopViewShowGoods = shopViewShowGoods_;
        configMarket = configMarket_;
        switch (configMarket.random_type)
        {
            case RandomType.random_normal:
                List<ConfigRandomNormalRecord> temp = ConfigManager.configRandomNormal.GetListConfig(configMarket.random_detail_group_id);
                configRandomNormal = null;
                List<int> listConfigNormalPercent = new List<int>();
                foreach (var e in temp) {
                    listConfigNormalPercent.Add(e.random_percent);
                }
                // The returned index is used on temp directly, so the percent list must stay in
                // the same order as the records.
                int index = HelperMethods.ChooseObjectWithPercent(listConfigNormalPercent);
                configRandomNormal = temp[index];
                // Unity's integer Random.Range excludes the upper bound. With num_min 1 and
                // num_max 4 the count is 1, 2 or 3.
                int numberItemNormal = Random.Range(configRandomNormal.num_min, configRandomNormal.num_max);
                shopViewShowGoods.CreateItemMarket(idItem, configRandomNormal.object_type, configRandomNormal.object_id, numberItemNormal, configRandomNormal.pay_gold, configRandomNormal.pay_dolla_id);
                break;
            case RandomType.random_by_userlv:
                List<ConfigRandomByUserLVRecord>  listByUserLv = ConfigManager.configRandomByUserLV.GetListConfig(configMarket.random_detail_group_id);
                configRandomByUserLV = null;
                List<ConfigRandomByUserLVRecord> listByUserLvCheck = new List<ConfigRandomByUserLVRecord>();
                // Filtering on ownership. check_id drops a record if the player owns any of that
                // object. check_full drops it once the owned amount exceeds check_value. Any other
                // check type keeps the record.
                foreach (var e in listByUserLv) {
                    switch (e.check_type)
                    {
                        case CheckType.check_none:
                            break;
                        case CheckType.check_id:
                            if(SingletonMono<DataAPIManager>.instance.GetObjectAmount(e.object_type,e.object_id)>0)
                                continue;
                            break;
                        case CheckType.check_full:
                            if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(e.object_type, e.object_id) > e.check_value)
                                continue;
                            break;
                    }
                    listByUserLvCheck.Add(e);
                }
                int totalCheckValue = 0;
                List<int> listPercentValueUserLevel = new List<int>();
                foreach (var e in listByUserLvCheck)
                {
                   List<int> temp1 =  e.GetListPercentUserLevel();
                    // The weight comes from the entry for the player's level, with level 1 reading
                    // index 0. The level therefore has to be at least 1 and no larger than the
                    // list's length.
                    int percentValue = temp1[SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel-1];
                    totalCheckValue += percentValue;
                    listPercentValueUserLevel.Add(percentValue);
                }
                List<int> listConfigUserLVPercent = new List<int>();
                foreach (var e in listPercentValueUserLevel) {
                    // The weights are rescaled to whole percents of their total and rounded down.
                    // Weights 30/50/20 stay 30/50/20. Weights 1/2 (total 3) become 33/66, which
                    // sums to 99.
                    listConfigUserLVPercent.Add(Mathf.FloorToInt(e * 100f / totalCheckValue));
                }
                int index1 = HelperMethods.ChooseObjectWithPercent(listConfigUserLVPercent);
                // index1 refers to the filtered list, not the full group, because the weights were
                // built from listByUserLvCheck.
                configRandomByUserLV = listByUserLvCheck[index1];
                int numberItemUserLV = Random.Range(configRandomByUserLV.num_min, configRandomByUserLV.num_max);
                shopViewShowGoods.CreateItemMarket(idItem, configRandomByUserLV.object_type, configRandomByUserLV.object_id, numberItemUserLV, configRandomByUserLV.pay_gold, configRandomByUserLV.pay_dolla_id);
                break;
            case RandomType.random_by_userlv_coll:
                List<ConfigRandomByUserLVCollRecord> listByUserLvCollect = ConfigManager.configRandomByUserLVColl.GetListConfig(configMarket.random_detail_group_id);
                configRandomByUserLVColl = null;
                List<ConfigRandomByUserLVCollRecord> listByUserLvCollectCheck = new List<ConfigRandomByUserLVCollRecord>();
                foreach (var e in listByUserLvCollect)
                {
                    switch (e.check_type)
                    {
                        case CheckType.check_none:
                            break;
                        case CheckType.check_id:
                            if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(e.object_type, e.object_id) > 0)
                                continue;
                            break;
                        case CheckType.check_full:
                            if (SingletonMono<DataAPIManager>.instance.GetObjectAmount(e.object_type, e.object_id) > e.check_value)
                                continue;
                            break;
                    }
                    listByUserLvCollectCheck.Add(e);
                }
                // This repeats the level-weighted filtering and normalising of the
                // random_by_userlv branch, using the collection records.
                List<int> listPercentValueUserLevelCollect = new List<int>();
                int totalCheckPercentValue = 0;
                foreach (var e in listByUserLvCollectCheck)
                {
                    List<int> temp2 = e.GetListPercentUserLevel();
                    int percentValue = temp2[SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel - 1];
                    totalCheckPercentValue += percentValue;
                    listPercentValueUserLevelCollect.Add(percentValue);
                }
                List<int> listConfigUserLVCollectPercent = new List<int>();
                foreach (var e in listPercentValueUserLevelCollect)
                {
                    listConfigUserLVCollectPercent.Add(Mathf.FloorToInt(e * 100f / totalCheckPercentValue));
                }
                int index2 = HelperMethods.ChooseObjectWithPercent(listConfigUserLVCollectPercent);
                configRandomByUserLVColl = listByUserLvCollectCheck[index2];
                int numberItemUserLVCollect = Random.Range(configRandomByUserLVColl.num_min, configRandomByUserLVColl.num_max);
                int itemAmount = SingletonMono<DataAPIManager>.instance.GetObjectAmount(configRandomByUserLVColl.object_type, configRandomByUserLVColl.object_id);
                int percentByLevelCollect = 0;
                List<int> listPercentByLevelCollect = configRandomByUserLVColl.GetListPercentByUserLevelCollect();
                // The owned amount indexes the chance list, and any count at or past its end uses
                // the last entry. For example, with [100, 50, 20], owning 1 gives 50 and owning 5
                // gives 20.
                if (itemAmount >= listPercentByLevelCollect.Count)
                {
                    percentByLevelCollect = listPercentByLevelCollect[listPercentByLevelCollect.Count - 1];
                }
                else {
                    percentByLevelCollect = listPercentByLevelCollect[itemAmount];
                }
                // This is a final roll. A chance of 20 creates the item in roughly one call in
                // five, and a chance of 0 never does. When the roll fails, CreateItemMarket is not
                // called for this slot.
                if (Random.value < percentByLevelCollect/ 100f)
                    shopViewShowGoods.CreateItemMarket(idItem, configRandomByUserLVColl.object_type, configRandomByUserLVColl.object_id, numberItemUserLVCollect, configRandomByUserLVColl.pay_gold, configRandomByUserLVColl.pay_dolla_id);
                break;
        }
    }
}
