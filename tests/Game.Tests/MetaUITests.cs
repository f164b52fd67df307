using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The meta screens, opened on the game booted to the home screen.</summary>
public class MetaUITests : GameTest
{
    [Fact]
    public void ShopViewOpensTheAskedTab()
    {
        BootToHome();

        ViewManager.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam { typeContainInShop = TypeContainInShop.Gold });
        EngineLoop.Run(0.1f);

        var shop = Assert.IsType<ShopView>(ViewManager.instance.CurrentView);
        var goods = shop.shopViewShowGoods;
        Assert.True(goods.containerGold.gameObject.activeSelf);
        Assert.False(goods.containerCash.gameObject.activeSelf);
        Assert.False(goods.containerComboPacket.gameObject.activeSelf);
        Assert.Same(shop.btnGold.transform, shop.rectImgSelected.parent);
        var items = goods.containerGold.GetComponentsInChildren<ItemGoldDetail>().Select(x => x.txtNameItem.text);
        Assert.Equal(ConfigManager.configPurchase.GetListPurchaseID(2).Select(x => x.purchase_name), items);
    }

    [Fact]
    public void WeaponViewSelectsTheAskedWeaponAndShowsItInTheDetail()
    {
        BootToHome();

        ViewManager.instance.SwitchView(ViewIndex.WeaponView, new WeaponViewParam { idWeapon = 3 });
        EngineLoop.Run(0.1f);

        var view = Assert.IsType<WeaponView>(ViewManager.instance.CurrentView);
        Assert.Equal(3, view.weaponSelect.idWeapon);
        Assert.Equal(3, view.weaponDetail.configWeapon.id);
        Assert.Equal("Shotgun", view.txtNameWeapon.text);
        Assert.StartsWith("model_Shotgun", view.weaponViewModel.weaponModelElement.name);
        var selected = view.weaponSelect.GetComponentsInChildren<WeaponCellView>().Where(c => c.data.Selected);
        Assert.Equal(3, Assert.Single(selected).data.idWeapon);
        Assert.True(view.weaponDetail.btnBuy.gameObject.activeSelf);

        // the stats are written to the detail panel's own objects
        EngineLoop.Run(0.6f);
        var detail = view.weaponDetail;
        var gun = ConfigManager.configWeapon.GetRecord(3);
        var stats = new[] { detail.txtNumRateOfFire, detail.txtNumClipSize, detail.txtNumReloadSpeed, detail.txtNumCritical, detail.txtNumRange };
        Assert.All(stats, t => Assert.True(t.transform.IsChildOf(detail.transform) && t.gameObject.activeInHierarchy));
        Assert.Equal(new[] { gun.progressRateOfFire + "", gun.clipSizeBullet + "", gun.replaceBulletTime + "s", gun.progressCritical + "", gun.range + "" },
            stats.Select(t => t.text));
        var bars = ((RectTransform)detail.progressBarDamage.transform.parent).rect.width / 60f;
        Assert.Equal(gun.progressDamage * bars, detail.progressBarDamage.rectTransform.sizeDelta.x, 2);
        Assert.Equal(gun.progressAccuracy * bars, detail.progressBarAccuracy.rectTransform.sizeDelta.x, 2);
    }

    [Fact]
    public void AGunBoughtWithGoldShowsNoBuyOrUnlockButton()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        int gold = data.GetItemAmount(ItemType.gold);
        ViewManager.instance.SwitchView(ViewIndex.WeaponView, new WeaponViewParam { idWeapon = 3 });
        EngineLoop.Run(0.1f);
        var detail = ((WeaponView)ViewManager.instance.CurrentView).weaponDetail;
        Assert.True(detail.btnUnlock.activeInHierarchy);

        detail.btnBuy.Press();
        EngineLoop.Run(0.5f);

        Assert.Equal(gold - ConfigManager.configWeapon.GetRecord(3).costGoldBuy, data.GetItemAmount(ItemType.gold));
        Assert.True(data.GetWeaponAvailableData().ContainsKey(3.ToKey()));
        Assert.False(detail.btnBuy.gameObject.activeInHierarchy);
        Assert.False(detail.btnUnlock.activeInHierarchy);
    }

    [Fact]
    public void AnUpgradeGatedByTheUserLevelCannotBePressed()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        var pistol = data.GetWeaponAvailableData()[1.ToKey()];
        pistol.level = 4; // level 5 waits for user level 3 (ConfigWeaponUnlockLevel)
        foreach (int kit in new[] { 1, 2, 3 }) data.ChangeObjectDataAmount(ObjectType.material, kit, 1, null); // the hand gun's three kits
        int cash = data.GetItemAmount(ItemType.cash);
        ViewManager.instance.SwitchView(ViewIndex.WeaponView, new WeaponViewParam { idWeapon = 1 });
        EngineLoop.Run(0.1f);
        var detail = ((WeaponView)ViewManager.instance.CurrentView).weaponDetail;
        Assert.Equal("UPGRADE USER LEVEL 3 TO CONTINUE UPGRADE!", detail.txtUpgradeUserLevelToUnlock.text);

        detail.btnUpgradeGun.Press();
        EngineLoop.Run(0.5f);

        Assert.Equal(4, pistol.level);
        Assert.Equal(cash, data.GetItemAmount(ItemType.cash));
    }

    [Fact]
    public void PressingAWeaponCellShowsThatWeapon()
    {
        BootToHome();
        ViewManager.instance.SwitchView(ViewIndex.WeaponView);
        EngineLoop.Run(0.1f);
        var view = (WeaponView)ViewManager.instance.CurrentView;
        Assert.Equal(1, view.weaponSelect.idWeapon); // the equipped weapon, in the first cell: its jump index wraps round

        // the handler of the cell's button
        view.weaponSelect.GetComponentsInChildren<WeaponCellView>().Single(c => c.data.idWeapon == 5).OnSelectedWeapon();
        EngineLoop.Run(0.3f);

        Assert.Equal(5, view.weaponSelect.idWeapon);
        Assert.Equal("Sniper", view.txtNameWeapon.text);
    }

    [Fact]
    public void TheStoreAnswersAPurchaseUnpaidAndOnlyAnApprovedOneBringsTheCash()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        ViewManager.instance.SwitchView(ViewIndex.ShopView, new ShopviewParam { typeContainInShop = TypeContainInShop.Cash });
        EngineLoop.Run(1f);
        var pack = ((ShopView)ViewManager.instance.CurrentView).shopViewShowGoods.containerCash.GetComponentsInChildren<ItemCashDetail>()[0];
        int cash = data.GetItemAmount(ItemType.cash);

        pack.btnBuy.Press();
        EngineLoop.Run(3f);
        Assert.Equal(cash, data.GetItemAmount(ItemType.cash));

        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchaseForTest();
        pack.btnBuy.Press();
        EngineLoop.Run(3f);
        Assert.Equal(cash + ConfigManager.configPurchase.GetRecord(1).buy_num_bonus, data.GetItemAmount(ItemType.cash));
    }

    ItemMarketDetail[] OpenMarket()
    {
        ViewManager.instance.SwitchView(ViewIndex.ShopView); // on its first tab, then the market's tab
        EngineLoop.Run(0.5f);
        var shop = (ShopView)ViewManager.instance.CurrentView;
        shop.GetComponentInChildren<ShopViewSelection>().OnClickMarket();
        EngineLoop.Run(0.5f);
        return shop.shopViewShowGoods.containerMarket.GetComponentsInChildren<ItemMarketDetail>();
    }

    [Fact]
    public void TheMarketListsEachOfferOnceAndKeepsThemUntilItsResetTime()
    {
        BootToHome();
        var market = OpenMarket();
        Assert.Equal(SingletonMono<DataAPIManager>.instance.GetListMarketData().Count, market.Length);
        Assert.NotEmpty(market);

        var offer = market.First(x => x.btnBuy.activeSelf && int.TryParse(x.txtPayNum.text, out _)); // paid in gold, not by an ad or in the store
        offer.btnBuy.GetComponent<UnityEngine.UI.Button>().Press();
        EngineLoop.Run(0.5f);
        var left = OpenMarket().Select(x => x.txtNameItem.text + x.txtAmount.text).ToList();
        Assert.Equal(market.Length - 1, left.Count);

        Purchaser.m_StoreController = null;
        BootToHome(); // a second start, before the reset time
        Assert.Equal(left, OpenMarket().Select(x => x.txtNameItem.text + x.txtAmount.text));
    }

    [Fact]
    public void WhenTheMarketsResetTimeComesTheNextResetIsSetADayLater()
    {
        BootToHome();
        OpenMarket();
        GameTimestampManager.instance.hoursWantToReach = 25;
        EngineLoop.Run(0.5f);

        var nextReset = DateTime.Parse(SingletonMono<DataAPIManager>.instance.GetTimeResetMarketData());
        var expected = GameTimestampManager.instance.GetCurrentTime().AddMinutes(ConfigManager.configDefault.timeResetMarket);
        Assert.True(Math.Abs((nextReset - expected).TotalMinutes) < 1, $"next reset {nextReset}, expected {expected}");
    }

    [Fact]
    public void AChestsTapToViewListsItsRowsWithAPriceAndItOpensWithGold()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        int gold = data.GetItemAmount(ItemType.gold);
        ViewManager.instance.SwitchView(ViewIndex.GachaView);
        EngineLoop.Run(0.5f);
        var gacha = (GachaView)ViewManager.instance.CurrentView;
        gacha.listGachaViewChestObject[0].OnClickTapToViewChest(); // the bronze panel first
        gacha.gachaViewPossibleRewardControl.OnClickBack();
        gacha.listGachaViewChestObject[2].OnClickTapToViewChest();
        EngineLoop.Run(0.5f);

        var chest = ConfigManager.configChest.GetRecord(3);
        var chestGroups = chest.GetListChestSlot().SelectMany(slot => ConfigManager.configChestGroupReward.GetListConfig(
            ConfigManager.configChestSlot.GetRecord(slot).group_reward_id)).ToList();
        var groups = chestGroups.Select(g => g.random_detail_group_id).ToList();
        var panel = gacha.groupPossibleReward.transform;
        Assert.Equal(ConfigManager.configRandomNormal.records.Count(r => groups.Contains(r.random_detail_group_id)),
            panel.GetComponentsInChildren<PrefabPossibleReward>().Length);
        Assert.Equal(chest.ItemOpendData()[1].rewardAmount.ToString(), panel.Find("BtnOpenChest/TxtChestPrice").GetComponent<UnityEngine.UI.Text>().text);

        gacha.gachaViewPossibleRewardControl.OnClickOpenChest();
        EngineLoop.Run(3f);
        var drawn = (List<RewardData>)typeof(OpenChestControl).GetField("listRewardData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gacha.openChestControl);
        int goldDrawn = drawn.Where(r => r.objectType == ObjectType.item && r.itemType == ItemType.gold).Sum(r => r.amountReward);
        Assert.Equal(gold - chest.ItemOpendData()[1].rewardAmount + goldDrawn, data.GetItemAmount(ItemType.gold));
        Assert.True(gacha.groupResultReward.activeSelf);
        // every reward drawn is a row of the chest's groups
        var rows = chestGroups.SelectMany(g => g.random_type == RandomType.random_normal
            ? ConfigManager.configRandomNormal.GetListConfig(g.random_detail_group_id).Select(r => (r.object_type, r.object_id))
            : g.random_type == RandomType.random_by_userlv
            ? ConfigManager.configRandomByUserLV.GetListConfig(g.random_detail_group_id).Select(r => (r.object_type, r.object_id))
            : ConfigManager.configRandomByUserLVColl.GetListConfig(g.random_detail_group_id).Select(r => (r.object_type, r.object_id))).ToList();
        Assert.NotEmpty(drawn);
        Assert.All(drawn, reward => Assert.Contains((reward.objectType, reward.objectID), rows));
    }

    [Fact]
    public void EveryRewardOfTheChestsRandomRowsIsCreditedToTheSave()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        var rewards = ConfigManager.configRandomNormal.records.Select(r => RewardController.instance.GetRewardData(r))
            .Concat(ConfigManager.configRandomByUserLV.records.Select(r => RewardController.instance.GetRewardData(r)))
            .Concat(ConfigManager.configRandomByUserLVColl.records.Select(r => RewardController.instance.GetRewardData(r)));
        string Save() => Newtonsoft.Json.JsonConvert.SerializeObject(new object[] { data.GetPlayerInfo(), data.GetPlayerItemData(),
            data.GetPlayerItemBattleData(), data.GetPlayerMaterialData(), data.GetPlayerSkinData(), data.GetWeaponAvailableData() });
        foreach (var reward in rewards)
        {
            string before = Save();
            data.CollectReward(reward, null);
            Assert.True(before != Save(), reward.objectType + " " + reward.objectID);
        }
    }

    [Fact]
    public void OpeningAChestSpendsItsKeyAndCountsForTheOpenChestQuest()
    {
        BootToHome();
        var data = SingletonMono<DataAPIManager>.instance;
        data.UpdateAmountPlayerItemData("K_5", 1, null);
        var quest = MainQuestController.instance.listQuestData.Find(q => q.questType == QuestType.QuestOpenChest);
        int progress = quest.progress;
        ViewManager.instance.SwitchView(ViewIndex.GachaView);
        EngineLoop.Run(0.5f);

        ViewManager.instance.CurrentView.transform.Find("GroupChest/SilverChest/BtnOpenChest").GetComponent<UnityEngine.UI.Button>().Press();
        EngineLoop.Run(3f);

        Assert.Equal(0, data.GetPlayerItemData()["K_5"].amount);
        Assert.Equal(progress + 1, quest.progress);
    }
}
