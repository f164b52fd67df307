/*
 * Parameter types that DialogManager.ShowDialog forwards to BaseDialog.Setup(DialogParam). Setup
 * receives the base type, so a dialog reads these fields only after casting to the subclass it
 * expects. The base class is empty and each subclass carries the ids, data objects, views or
 * callback one dialog needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogParam
{
}
public class PlayBattleDialogParam : DialogParam
{
	public int idMission;
}
public class OpenChestDialogParam : DialogParam
{
	public OpenChestData openChestData;
}
public class SelectMaterialDialogParam : DialogParam
{
	public MaterialType materialType;
	public WeaponView weaponView;
}
public class RespawnOnlineDialogParam : DialogParam
{
	/// <summary>
	/// A callback carried to the dialog, separate from the callback DialogManager runs after the
	/// show sequence.
	/// </summary>
	public System.Action callback;
}
public class ResultOnlineDialogParam : DialogParam
{
	public int[] scores;
}
public class DailyLoginDialogParam : DialogParam
{
	public ConfigDailyLoginRecord configDailyLogin;
}
public class PlayCoopDialogParam : DialogParam
{
	public int idMissionCoop;
}
public class PlayCoopWithFriendDialogParam : DialogParam
{
	public int idMissionCoopWithFriend;
}
public class PlayPvPDialogParam : DialogParam
{
	public int idMissionPvP;
	public PvpView pvpView;
}
public class UpgradeSuccessDialogParam : DialogParam
{
	public int totalWeaponPower;
	public int amountWeaponPowerUpgrade;
	/// <summary>
	/// Starts as three slots so callers can fill the entries by index without allocating an array.
	/// </summary>
	public string[] txtContent = new string[]
	{
		string.Empty,
		string.Empty,
		string.Empty
	};
}
public class AllGunDialogParam : DialogParam
{
	public int idWeaponEquiped;
}
public class MissionResultDialogParam : DialogParam
{
	public int totalCashHeadShoot;
	public int totalHeadShoot;
	public int totalMultiKill;
}
public class ConfirmPurchaseDialogParam : DialogParam
{
	public int idPacket;
	/// <summary>
	/// Rewards already turned into RewardData, as opposed to the RewardConfigData rows used
	/// elsewhere.
	/// </summary>
	public List<RewardData> listRewardData;
}
public class AllCampaignInfoDialogParam : DialogParam
{
	public OfflineView offlineView;
}
public class RewardItemDailyDialogParam : DialogParam
{
	public int numDays;
	public PlayerDailyLoginData playerDailyLogin;
}
