/*
 * Lists the dialogs DialogManager creates at startup, in creation order.
 */
using UnityEngine;

public class DialogConfig
{
    /// <summary>
    /// Each name doubles as the prefab name loaded from Resources under "Dialog/", so renaming an
    /// enum member needs the prefab renamed too. Only these 26 indices get an entry in
    /// DialogManager's dictionary; looking up any other DialogIndex there throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly DialogIndex[] keys = new DialogIndex[]{
        DialogIndex.PlayBattleDialog,
        DialogIndex.WinDialog,
        DialogIndex.LoseDialog,
        DialogIndex.SettingDialog,
        DialogIndex.MaterialDialog,
        DialogIndex.SelectMaterialDialog,
        DialogIndex.PauseDialog,
        DialogIndex.EquipGunDialog,
        DialogIndex.WaitingOnlineDialog,
        DialogIndex.PlayCoopWithFriendDialog,
        DialogIndex.DailyLoginDialog,
        DialogIndex.PlayCoopDialog,
        DialogIndex.PlayPvPDialog,
        DialogIndex.RewardItemDailyDialog,
        DialogIndex.LevelUpDialog,
        DialogIndex.UpgradeSuccessDialog,
        DialogIndex.AllGunDialog,
        DialogIndex.BossSpiderMachineInfoDialog,
        DialogIndex.BossMachineShieldInfoDialog,
        DialogIndex.BossLaserInfoDialog,
        DialogIndex.AllCampaignInfoDialog,
        DialogIndex.ConfirmPurchaseDialog,
        DialogIndex.ForceUpdateDialog,
        DialogIndex.QuitDialog,
        DialogIndex.NotAvailableAdsDialog,
        DialogIndex.NotifyAccountLoginDialog
    };
}
