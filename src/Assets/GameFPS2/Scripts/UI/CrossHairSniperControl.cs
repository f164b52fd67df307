using UnityEngine;

/// <summary>The sniper scope: its reticle rises with the gun's recoil and the view's movement.</summary>
public class CrossHairSniperControl : MonoBehaviour
{
	[SerializeField]
	private RectTransform reticle;

	[SerializeField]
	private float recoilDistance = 100f;

	public void UpdateCrossHair(float spread)
	{
		reticle.anchoredPosition = new Vector2(0f, spread * recoilDistance);
	}
}
