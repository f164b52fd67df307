/*
 * Shows the heal amount as a label; Setup(25) displays "+25 HP".
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabHpHealingForBoss : MonoBehaviour
{
    [SerializeField] private Text amountHpHealing;

    public void Setup(int amount)
    {
        amountHpHealing.text = "+" + amount + " HP";
    }
}
