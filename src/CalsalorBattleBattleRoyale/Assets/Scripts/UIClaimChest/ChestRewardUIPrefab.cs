/*
 * Sets the reward sprite on the card and starts it face-down, with the back shown and the front
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Gắn trên object chestRewardUI prefab 
/// </summary>
public class ChestRewardUIPrefab : MonoBehaviour
{
    [SerializeField]
    Image imgReward;
    public GameObject goBackCard;
    public GameObject goFrontCard;

    public void Setup(RewardData rewardData)
    {
            imgReward.sprite = rewardData.spriteReward;
            goBackCard.SetActive(true);
            goFrontCard.SetActive(false);
    }
}
