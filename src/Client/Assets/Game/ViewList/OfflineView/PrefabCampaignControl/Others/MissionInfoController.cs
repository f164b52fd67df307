/*
 * Fills the detail panel for one mission of one campaign. Setup shows the recommended weapon
 * types, the equipped weapons, the player's equip and support battle items, and the mission
 * rewards. Replay rewards replace normal rewards once the mission is recorded in the campaign
 * data. Item and reward widgets are pooled: a pool grows by instantiating only when more are
 * needed, every entry is hidden, then the first N are shown and filled. Support items picked
 * through ChooseItemSupport gather in listItemSupport, which OnPlay hands with both ids to
 * GameManager.PlayBattle. Setup must run first, because it stores the owning prefab and the ids.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionInfoController : MonoBehaviour
{
    /// <summary>
    /// Parallel lists indexed together: slot i holds the object, icon and label for the i-th
    /// recommended weapon. Each list must be at least as long as the mission's recommendation list.
    /// </summary>
    [SerializeField]
    private List<GameObject> listGoRecommendWeapon;
    [SerializeField]
    private List<Image> listImageRecommendWeapon;
    [SerializeField]
    private List<Text> listlbRecommendWeapon;
    public List<GoWeaponBattle> listWeaponBattle;

    [Header("----------Container Object---------")]
    public RectTransform containerItemSupport;
    public RectTransform containerItemReward;


    [Header("----------Object Instance---------")]
    public GameObject itemEquipInBattle;
    public GameObject itemSupportInBattle;
    public GameObject itemReward;

    ConfigItemBattleRecord configItemBattle;
    private ConfigWeaponRecord configWeapon;
    private ConfigRewardRecord configReward;

    /// <summary>
    /// Widget pools that are kept between Setup calls and only ever grow.
    /// </summary>
    private List<ItemRewardBattle> listPrefabReward = new List<ItemRewardBattle>();

    private List<ItemEquipBattle> lsItemEquipBattle = new List<ItemEquipBattle>();
    private List<ItemSupportBattle> lsItemSupportBattle = new List<ItemSupportBattle>();
    [HideInInspector]
    public List<ItemBattleData> listItemSupport = new List<ItemBattleData>();
    public Button btnChangeGun;
    private int indexWeapon;
    public int idMission;
    private int idCampaign;
    private PrefabCampaignControl prefabCampaignControl;

    public void Setup(PrefabCampaignControl _prefabCampaignControl,int idMission, int idCampaign) {
        this.prefabCampaignControl = _prefabCampaignControl;
        this.idMission = idMission;
        this.idCampaign = idCampaign;
        // Every call starts the weapon index at 0 and empties the chosen support items.
        indexWeapon = 0;
        listItemSupport.Clear();
        var configMission = ConfigManager.configMission.GetRecord(idMission);
        listGoRecommendWeapon.ForEach(x => {
            x.SetActive(false);
        });
        for (int i = 0; i < configMission.GetListRecommendWeapon().Count; i++) {
            listGoRecommendWeapon[i].gameObject.SetActive(true);
            SetIconWeaponType(listImageRecommendWeapon[i], listlbRecommendWeapon[i], configMission.GetListRecommendWeapon()[i]);
        }

        listWeaponBattle.ForEach(x=>{
            x.gameObject.SetActive(false);
        });
        SetSpriteWeapon();
        // The change-gun button appears only when a second weapon slot holds data.
        if (SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2() != null) {
            btnChangeGun.gameObject.SetActive(true);
        }
        else {
            btnChangeGun.gameObject.SetActive(false);
        }

        lsItemEquipBattle.ForEach(item => item.gameObject.SetActive(false));
        lsItemSupportBattle.ForEach(item => item.gameObject.SetActive(false));
        List<ItemBattleData> lsItemEquip = new List<ItemBattleData>();
        List<ItemBattleData> lsItemSupport = new List<ItemBattleData>();
        // Anything whose type is not equip goes to the support list.
        foreach (var item in SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData()){
            if (item.Value.itemBattleType == ItemBattleType.equip) {
                lsItemEquip.Add(item.Value);
            }
            else {
                lsItemSupport.Add(item.Value);
            }
        }


        if (lsItemEquipBattle.Count < lsItemEquip.Count) {
            for (int i = lsItemEquipBattle.Count; i < lsItemEquip.Count; i++) {
                // Equip widgets are placed in the same container as the support widgets.
                GameObject go = Instantiate(itemEquipInBattle, containerItemSupport);
                go.SetActive(false);
                ItemEquipBattle itemEquip = go.GetComponent<ItemEquipBattle>();
                lsItemEquipBattle.Add(itemEquip);
            }
        }

        for (int i = 0; i < lsItemEquip.Count; i++) {
            lsItemEquipBattle[i].gameObject.SetActive(true);
            lsItemEquipBattle[i].Setup(lsItemEquip[i].id, lsItemEquip[i].amount);
        }

        if (lsItemSupportBattle.Count < lsItemSupport.Count) {
            for (int i = lsItemSupportBattle.Count; i < lsItemSupport.Count; i++) {
                GameObject go = Instantiate(itemSupportInBattle, containerItemSupport);
                go.SetActive(false);
                ItemSupportBattle itemSupport = go.GetComponent<ItemSupportBattle>();       
                lsItemSupportBattle.Add(itemSupport);
            }
        }

        for (int i = 0; i < lsItemSupport.Count; i++) {
            lsItemSupportBattle[i].gameObject.SetActive(true);
            lsItemSupportBattle[i].Setup(lsItemSupport[i], lsItemSupport[i].amount, this);
        }


        List<RewardConfigData> lsReward = new List<RewardConfigData>();
        // The campaign entry is indexed directly, so it must exist in the data. Replay rewards
        // apply when this mission already has a recorded entry.
        if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(idCampaign)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission))) {
            lsReward = configMission.GetListRewardReplayData();
        }
        else {
            lsReward = configMission.GetListRewardData();
        }

        listPrefabReward.ForEach(ls => { ls.gameObject.SetActive(false); });
        // With 2 pooled widgets and 5 rewards, 3 new widgets are created.
        if (listPrefabReward.Count < lsReward.Count) {
            int newItemCount = lsReward.Count - listPrefabReward.Count;
            for (int n = 0; n < newItemCount; n++) {
                GameObject go = Instantiate(itemReward, containerItemReward, false);
                ItemRewardBattle itemRewardBattle = go.GetComponent<ItemRewardBattle>();
                listPrefabReward.Add(itemRewardBattle);
            }
        }

        for (int j = 0; j < lsReward.Count; j++) {
            listPrefabReward[j].gameObject.SetActive(true);
            RewardData rewardData =
                SingletonMono<RewardController>.instance.GetRewardData(lsReward[j].rewardObjectType, lsReward[j].rewardObjectID, lsReward[j].rewardAmount, lsReward[j].rewardAmount);
            listPrefabReward[j].Setup(rewardData.spriteReward, rewardData.amountReward, rewardData.objectType, rewardData.objectID);
        }
    }

    /// <summary>
    /// Fills one weapon slot per equipped weapon, in order, so listWeaponBattle needs at least that
    /// many slots. When called from OnChangeWeapon, slots are not hidden first.
    /// </summary>
    public void SetSpriteWeapon() {
        for (int i = 0; i < SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped().Count; i++) {
            configWeapon = ConfigManager.configWeapon.GetRecord(SingletonMono<DataAPIManager>.instance.GetAllWeaponEquipped()[i].id);

            listWeaponBattle[i].gameObject.SetActive(true);
            listWeaponBattle[i].Setup(configWeapon.id, this);
        }
    }

    /// <summary>
    /// Appends on every call, so picking the same item twice adds it twice.
    /// </summary>
    public void ChooseItemSupport(ItemBattleData itemSupportData) {
        listItemSupport.Add(itemSupportData);
    }

    /// <summary>
    /// Starts the battle with the chosen support items, then clears the map view's selection flag
    /// so its next Setup rebuilds the page, and resets the campaign prefab.
    /// </summary>
    public void OnPlay() {
        SingletonMono<GameManager>.instance.PlayBattle(idCampaign, idMission, listItemSupport);
        prefabCampaignControl.offlineView.isSelectCampaign = false;
        prefabCampaignControl.SetDefault();
    }

    /// <summary>
    /// The loading image is shown during the switch request and hidden on both outcomes; weapon
    /// icons are refreshed only when the switch succeeds.
    /// </summary>
    public void OnChangeWeapon() {
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.SwitchWeapon((isOk) => {
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            if (isOk) {
                SetSpriteWeapon();
            }
        });
    }

    /// <summary>
    /// Maps a weapon type to a sprite key in SystemUIControl's sprite dictionary and to a display
    /// label. Any type not listed leaves the icon and label as they were.
    /// </summary>
    void SetIconWeaponType(Image imageIcon,Text lb,WeaponType weapontype) {
        switch (weapontype) {
            case WeaponType.auto_gun:
                imageIcon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconAutoGun"];
                lb.text = "Auto Gun";
                break;
            case WeaponType.hand_gun:
                imageIcon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconHandGun"];
                lb.text = "HandGun";

                break;
            case WeaponType.machine_gun:
                imageIcon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconMachineGun"];
                lb.text = "Machine Gun";

                break;
            case WeaponType.shotgun:
                imageIcon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconShotGun"];
                lb.text = "ShotGun";

                break;
            case WeaponType.sniper_gun:
                imageIcon.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["iconSniperGun"];
                lb.text = "Sniper Gun";

                break;
        }
    
    }
}
