/*
 * Shows an item sprite and a label chosen by amount: zero reads FREE, any positive amount reads
 * NOT ENOUGH, and a negative amount shows its number.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabNotifyWeaponInGame : MonoBehaviour
{
    public Image imgItem;
    public Text txtAmount;

    public void Setup(Sprite sprite, int amount)
    {
        imgItem.sprite = sprite;
        txtAmount.text = amount.ToString();
        if(amount == 0)
        {
            txtAmount.text = "FREE".ToString();
        }
        if(amount > 0)
        {
            txtAmount.text = "NOT ENOUGH ";
        }
    }
    
}
