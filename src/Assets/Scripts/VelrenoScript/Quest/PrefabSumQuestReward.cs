using UnityEngine;
using UnityEngine.UI;

/// <summary>One reward of the total of the quests done.</summary>
public class PrefabSumQuestReward : MonoBehaviour
{
    public Image imgReward;
    public Text txtAmount;

    public void Setup(RewardData rewardData)
    {
        imgReward.sprite = rewardData.spriteReward;
        txtAmount.text = rewardData.amountReward.ToString();
    }
}
