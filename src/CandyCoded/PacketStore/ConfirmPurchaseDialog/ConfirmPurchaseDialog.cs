/*
 * Confirms buying a packet for real money. Setup copies the packet's rewards, turning any gun the
 * player already owns into an item reward of ID 2 worth the gun's costGoldBuy. Continue starts the
 * store purchase. On success it spawns the reward effects, records the packet, and once that save
 * succeeds returns to the shop view. On failure it closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPurchaseDialog : BaseDialog
{
	private ConfirmPurchaseDialogParam confirmPurchaseDialogParam;
	private ConfigPacketRecord configPacketRecord;
	List<RewardData> listRewardData = new List<RewardData>();
	public override void Setup(DialogParam param)
	{
		base.Setup(param);

		confirmPurchaseDialogParam = param as ConfirmPurchaseDialogParam;

		if(param!=null)
		{
			configPacketRecord = ConfigManager.configPacket.GetRecord(confirmPurchaseDialogParam.idPacket);

			listRewardData.Clear();

			foreach (var rewardData in confirmPurchaseDialogParam.listRewardData)
			{
				if (rewardData.objectType == ObjectType.gun)
				{
					// Only guns whose key is already in the available-weapon data are converted;
					// new guns keep their original reward.
					if (SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(rewardData.objectID)))
					{
						var configWeapon = ConfigManager.configWeapon.GetRecord(rewardData.objectID);

						RewardData newRewardData = SingletonMono<RewardController>.instance.GetRewardData(ObjectType.item, 2, configWeapon.costGoldBuy, configWeapon.costGoldBuy);

						listRewardData.Add(newRewardData);
					}
					else
					{
						listRewardData.Add(rewardData);
					}
				}
				else
				{
					listRewardData.Add(rewardData);

				}

			}

		}
		

	}
	public void OnClickCancel()
	{
		SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
		SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.ConfirmPurchaseDialog);
	}
	public override void OnBackAndroid()
	{
		base.OnBackAndroid();
		SingletonMono<SoundManager>.instance.ButtonSFX();
		OnClickCancel();
	}

	public void OnClickContinue()
	{
		SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);

		// The purchase result comes back asynchronously to CallBackBuy, and the loading image
		// stays up until then.
		Purchaser.instance.BuyConsumable(configPacketRecord.pay_dolla_id, CallBackBuy);
	}

	public void CallBackBuy(bool _isSuccess)
	{
		if (_isSuccess)
		{
			SingletonMono<SoundManager>.instance.BuySuccessSFX();
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			// Reward effects start before the packet save finishes and play at 0.1 second steps
			// from the dialog's position.
			StartCoroutine(DelayCollectReward());
			
			PacketData packetdata = new PacketData();
			packetdata.idPacket = configPacketRecord.id;
			SingletonMono<DataAPIManager>.instance.UpdatePacketData(DataKeyUtilites.ToKey(configPacketRecord.id), packetdata,ok => { 
			
			
				// If the save fails, the dialog stays open on top of the current view.
				if(ok)
				{
					
					SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView);
					SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.ConfirmPurchaseDialog);
				}
			});
			
			Debug.Log("BUy successlly");
		}
		else
		{
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.ConfirmPurchaseDialog);
		}
	}

	IEnumerator DelayCollectReward()
	{
		for (int i = 0; i < listRewardData.Count; i++)
		{
			SingletonMono<RewardController>.instance.SpawnPrefabReward(listRewardData[i], gameObject.GetComponent<RectTransform>().position, 0.5f);

			yield return new WaitForSeconds(0.1f);
		}
	}
}
