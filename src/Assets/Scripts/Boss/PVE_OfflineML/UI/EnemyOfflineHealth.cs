/*
 * Stand-alone health bar: the fill starts full in Awake, the group is hidden in Start and shown
 * for 0.3 seconds after each OnUpdateHealth.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyOfflineHealth : MonoBehaviour
{
	public GameObject groupHub;

	public Image imgHealth;

	private float timer;

	private void Awake()
	{
		imgHealth.fillAmount = 1f;
	}

	private void Start()
	{
		groupHub.SetActive(false);
	}

	public void OnUpdateHealth(float fillAmount)
	{
		groupHub.SetActive(true);
		timer = 0.3f;
		imgHealth.fillAmount = fillAmount;
	}

	private void Update()
	{
		if (groupHub.activeSelf)
		{
			timer -= Time.deltaTime;
			if (timer < 0f)
			{
				groupHub.SetActive(false);
			}
		}
	}
}
