using UnityEngine;

/// <summary>An arrow at the edge of the screen pointing at an enemy out of view.</summary>
public class EnemyIndicator : MonoBehaviour
{
	[SerializeField]
	private RectTransform arrow;

	private Camera cam;

	private Transform target;

	public void Setup(Camera cam, Transform target)
	{
		this.cam = cam;
		this.target = target;
	}

	private void Update()
	{
		Vector3 screenPos = cam.WorldToScreenPoint(target.position);
		bool isOnScreen = screenPos.z > 0f && screenPos.x >= 0f && screenPos.x <= Screen.width && screenPos.y >= 0f && screenPos.y <= Screen.height;
		arrow.gameObject.SetActive(!isOnScreen);
		if (isOnScreen)
		{
			return;
		}
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 dir = ((Vector2)screenPos - center) * (screenPos.z < 0f ? -1f : 1f);
		dir.Normalize();
		float edge = Mathf.Min(center.x / Mathf.Max(Mathf.Abs(dir.x), 0.001f), center.y / Mathf.Max(Mathf.Abs(dir.y), 0.001f));
		arrow.position = center + dir * edge * 0.9f;
		arrow.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f);
	}
}
