/*
 * Boss health bar: Setup fills it from empty to full over half a second, then UpdateHealth sets
 * the fill directly.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBossHub : EnemyHub
{
	public Image imgHealth;

	public override void Setup()
	{
		imgHealth.fillAmount = 0f;
		imgHealth.DOFillAmount(1f, 0.5f);
	}

	public override void UpdateHealth(float fillAmount)
	{
		imgHealth.fillAmount = fillAmount;
	}
}
