/*
 * Shows a reward sprite and its amount, prefixing positive amounts with a plus sign (5 becomes
 * +5). Zero and negative amounts are shown unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabReward : MonoBehaviour
{
    public Image imgItem;
    public Text txtAmount;

    public void Setup(Sprite sprite, int amount)
    {
        imgItem.sprite = sprite;
        if(amount <= 0)
        {
            txtAmount.text = amount.ToString();
        }
        else
        {
            txtAmount.text = "+"+amount.ToString();
        }
    }
    
}
