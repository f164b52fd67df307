/*
 * Fills a kill-enemy reward popup. The type label is read from arrayText at the enum's integer
 * value, so the serialized array needs an entry for every KillEnemyRewardType value, in enum
 * order. Only Cash shows a "+amount" text and the cash icon from SystemUIControl's sprite map.
 * Every other type hides both the amount text and the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabRewardKillEnemy : MonoBehaviour
{
    [SerializeField]
    Text imgRewardType;
    [SerializeField]
    Image imgRewardItem;
    [SerializeField]
    Text txtRewardAmount;
    [SerializeField]
    string[] arrayText;
    public void Setup(KillEnemyRewardType rewardType, int number = 1)
    {
        imgRewardType.text = arrayText[(int)rewardType];
        switch (rewardType)
        {
            case KillEnemyRewardType.Cash :
                txtRewardAmount.gameObject.SetActive(true);
                imgRewardItem.gameObject.SetActive(true);
                txtRewardAmount.text = "+" + number;
                imgRewardItem.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI["image_Cash"];
                break;
            default :
                txtRewardAmount.gameObject.SetActive(false);
                imgRewardItem.gameObject.SetActive(false);
                break;
        }
        
    }
}
