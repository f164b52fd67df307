/*
 * Fills one reward slot's icon and amount label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllCampaignInfoReward : MonoBehaviour
{
	public Image imgItem;

	public Text txtAmount;

	public void Setup(Sprite sprite, int amount)
	{
		imgItem.sprite = sprite;
		// Zero or negative amounts show as the bare number; positive ones get an "x" prefix, so 3
		// shows "x3".
		if (amount <= 0)
		{
			txtAmount.text = amount.ToString();
		}
		else
		{
			txtAmount.text = "x" + amount;
		}
	}
}
