using UnityEngine;

/// <summary>The crosshair of a gun type: it opens with the gun's recoil and the view's movement.</summary>
public class CrossHairControl : MonoBehaviour
{
	public void UpdateCrossHair(float spread)
	{
		transform.localScale = Vector3.one * (1f + spread);
	}
}
