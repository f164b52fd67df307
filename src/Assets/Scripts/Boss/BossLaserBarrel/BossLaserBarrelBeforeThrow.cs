using UnityEngine;

/// <summary>The barrel the laser boss holds up before throwing it: shot through, it breaks in the boss's hands.</summary>
public class BossLaserBarrelBeforeThrow : MonoBehaviour
{
    public event System.Action barrelBreakEvent;
    private int currentHP;

    public void Setup()
    {
        currentHP = Mathf.FloorToInt(ConfigManager.configDefault.bossLaserBarrelHP);
    }

    public void OnDamage(int damage)
    {
        currentHP -= damage;
        if (currentHP <= 0)
        {
            if (barrelBreakEvent != null)
            {
                barrelBreakEvent();
            }
        }
    }
}
