/*
 * Shows how many of one battle item the player owns and keeps that count live. Setup sets the
 * sprite and the initial count from saved data, then registers for value changes at the item's
 * data path. Each change is deserialized from JSON into ItemBattleData, and UpdateText animates
 * the displayed number to the new amount.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemOwnDetail : MonoBehaviour
{
    [SerializeField] private Image imgItemOwn;
    [SerializeField] private Text txtNumber;

    public void Setup(int id, ShopViewShowGoods shopViewShowGoods)
    {
        var itemBattleRecord = ConfigManager.configItemBattle.GetRecord(id);

        imgItemOwn.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[itemBattleRecord.image_name];
        // The saved-data indexer requires an entry for this id; the count is shown unformatted at
        // first and with thousands separators after the first update.
        txtNumber.text = SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()[DataKeyUtilites.ToKey(id)].amount.ToString();

        SingletonMono<DataAPIManager>.instance.RegisterValueChange(DataPath.PLAYER_ITEMBATTLE_DATA + "/" + DataKeyUtilites.ToKey(id), (UnityAction<string>)((value) =>
        {
            var itemBattleData = JsonConvert.DeserializeObject<ItemBattleData>(value);
            UpdateText(itemBattleData.amount);
        }));
    }

    void UpdateText(int amount)
    {
        // Commas are stripped before parsing because "N0" output inserts group separators, e.g.
        // "1,250" becomes 1250, the tween's start value.
        var currentAmount = int.Parse(txtNumber.text.Replace(",", string.Empty), NumberStyles.Number, CultureInfo.CurrentCulture);
        // Counts from the shown value to the new amount over 0.5 seconds, and OnComplete writes
        // the exact final value so rounding never leaves a wrong number.
        DOTween.To(() => currentAmount, x => currentAmount = x, amount, 0.5f).OnUpdate(() => { txtNumber.text = currentAmount.ToString("N0"); }).OnComplete(()=> { 
            txtNumber.text = amount.ToString("N0"); 
        });
    }
    
}
