/*
 * Holds maximum and current health; every write to CurrentHealth caps it at TotalHealth and
 * reports current, total and the last shooter to onHealthChangeEvent subscribers. OnTakeDamage
 * applies hits and calls PlayerControl.OnDead at zero or below.
 */
using UnityEngine;
using System;

public class PlayerHealth : MonoBehaviour
{
    public event Action<int, int,Transform> onHealthChangeEvent;
    /// <summary>
    /// The last shooter is sent with every later event, heals included, until the next hit replaces
    /// it.
    /// </summary>
    private Transform tranEnemyShoot;
    public int TotalHealth { get => totalHealth; private set => totalHealth = value; }
    public int totalHealth;
    private int currentHealth;
    public int CurrentHealth
    {
        get
        {
            return currentHealth;
        }
        set
        {
            // There is no lower bound: 10 health minus 25 damage stores -15.
            if (value >= TotalHealth)
            {
                value = TotalHealth;
            }
            currentHealth = value;
            if (onHealthChangeEvent != null)
                onHealthChangeEvent(currentHealth, TotalHealth, tranEnemyShoot);
        }
    }

    public void SetupHealth(int maxHealth)
    {
        // TotalHealth is assigned first, so the cap checks against the new maximum.
        CurrentHealth = TotalHealth = maxHealth;
    }
    public void ResetHealth ()
    {
        CurrentHealth = TotalHealth;
    }

    public void OnTakeDamage(int damage,Transform transEnenmyShoot =null)
    {
        tranEnemyShoot = transEnenmyShoot;
        CurrentHealth -= damage;
        if(SingletonMono<GameManager>.instance.currentMatchData.currentIdMission == 1 && SingletonMono<TutorialManager>.instance.CheckStepTutorial(1)&& currentHealth <=20)//b?ch m?ng s? chi?n
        {
            // Raising health to 20 fires the change event a second time for this hit.
            CurrentHealth = 20;
        }
        SingletonMono<SoundManager>.instance.PlayPlayerHitImpactSFX(CurrentHealth);
        if (CurrentHealth <= 0)
        {
            SingletonMono<PlayerControl>.instance.OnDead();
        }
    }
        //warning when enemy shoot player with rocket or sniper
    public void WarningRPG()
    {
    }

    public void WarningSniper()
    {
    }
}
