/*
 * Floating health bar for a normal enemy. It is hidden after Setup and shown for 0.3 seconds after
 * each UpdateHealth, following its target's screen position while visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyNormalHub : EnemyHub
{
	public Text txtEnemyPriority;

	public Image imgHealth;

	private Transform target;

	public GameObject groupHub;

	private float timer;

	public override void Setup(Transform _target)
	{
		txtEnemyPriority.text = null;
		imgHealth.fillAmount = 1f;
		groupHub.SetActive(false);
		target = _target;
	}

	public override void UpdateHealth(float fillAmount)
	{
		imgHealth.fillAmount = fillAmount;
		groupHub.SetActive(true);
		timer = 0.3f;
	}

	public override void UpdatePriority(string priorityText)
	{
		txtEnemyPriority.text = priorityText;
	}

	public void UpdateTarget(Transform _target)
	{
		target = _target;
	}

	/// <summary>
	/// Each hit resets the timer, so the bar stays up during a run of hits. Camera.main must exist
	/// while the bar is visible and has a target.
	/// </summary>
	private void Update()
	{
		if (groupHub.activeSelf)
		{
			timer -= Time.deltaTime;
			if (timer < 0f)
			{
				groupHub.SetActive(false);
			}
			if ((bool)target)
			{
				base.transform.position = Camera.main.WorldToScreenPoint(target.position);
			}
		}
	}
}
