using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the daily login rewards, one slot per shop pack in the player's daily login data. Each
/// slot gets a "DAY n" label and the matching item's sprite and amount, and a reward animation is
/// spawned at the dialog's position. The slot lists are fixed in the inspector and never grown, so
/// they need at least as many entries as there are packs.
/// </summary>
public class RewardItemDailyDialog : BaseDialog
{
    private PlayerDailyLoginData playerDailyLogin;
    public List<Text> listTxtNumberDailyLogin;
    public List<PrefabReward> listItemReward;
    
    public override void Setup(DialogParam param)
    {

        // The login data is fetched on the first Setup only; later calls reuse that same object.
        if (playerDailyLogin == null)
        {
            playerDailyLogin = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
        }

        // Hide every slot first so only as many as there are packs show.
        listItemReward.ForEach((x) => { 
            x.gameObject.SetActive(false); 
            
        });

        for (int i = 0; i < playerDailyLogin.listShopPackDaily.Count; i++)
        {
            listItemReward[i].gameObject.SetActive(true);

            listTxtNumberDailyLogin[i].text = "DAY " + playerDailyLogin.listShopPackDaily[i].numberDayLogin;

            // Takes the first item config whose item_type matches the pack's item type.
            ConfigItemRecord itemRecordConfig = ConfigManager.configItem.records.Find(idItem => idItem.item_type == playerDailyLogin.listShopPackDaily[i].itemType);

            RewardData rw = new RewardData()
            {
                spriteReward = SingletonMono<SystemUIControl>.instance.dicSpriteUI[itemRecordConfig.image_name],
                amountReward = playerDailyLogin.listShopPackDaily[i].amount,

                objectType = ObjectType.item,
                objectID = itemRecordConfig.id,
                itemType = itemRecordConfig.item_type
            };

            listItemReward[i].Setup(rw.spriteReward, rw.amountReward);
            // A reward animation spawns at the dialog's own position for each pack, every time
            // Setup runs.
            SingletonMono<RewardController>.instance.SpawnPrefabReward(rw, GetComponent<RectTransform>().position, 0.5f);

        }

    }

    public void OnClickContinue()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.RewardItemDailyDialog);
    }

    /// <summary>
    /// The Android back key acts like Continue, with the button sound played first.
    /// </summary>
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        OnClickContinue();
    }
}
