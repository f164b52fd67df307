using UnityEngine;
using UnityEngine.UI;

/// <summary>One reward of a quest row.</summary>
public class MainQuestUIRewardObject : MonoBehaviour
{
    public Image imgReward;
    public Text txtAmount;

    public void Setup(RewardData rewardData)
    {
        imgReward.sprite = rewardData.spriteReward;
        txtAmount.text = rewardData.amountReward.ToString();
    }
}
