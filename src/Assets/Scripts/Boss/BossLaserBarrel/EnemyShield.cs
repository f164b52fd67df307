/*
 * Keeps a shield's hit points and raises shieldBreakEvent once damage takes them to zero or below;
 * Setup must run first, as it sets the maximum that ShowShield restores.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyShield : MonoBehaviour
{
    public event System.Action shieldBreakEvent;
    private int currentHP;
    private int maxHP;
    private EnemyHub enemyHub;
    private Transform transAnchorHub;
    private UIIngame uIIngame;
    public void Setup(int hp)
    {
        uIIngame = GameObject.FindGameObjectWithTag("UIIngame").GetComponent<UIIngame>();
        this.currentHP = this.maxHP = hp;
    }
    void SetupHubEnemy()
    {
        enemyHub = uIIngame.SpawnEnemyHub(transAnchorHub);
    }
    public void ShowShield()
    {
        currentHP = maxHP;
    }
    public void OnDamage(int damage)
    {
        currentHP -= damage;
        // Fires again on every later hit while HP stays at or below zero.
        if (currentHP <= 0)
        {
            if (shieldBreakEvent != null)
            {
                shieldBreakEvent();
            }
        }
        Debug.Log("Update Hub");
    }
}
