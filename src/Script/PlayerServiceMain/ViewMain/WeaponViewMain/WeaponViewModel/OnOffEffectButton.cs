/*
 * Shows the effect object and image only while the linked button is interactable. It checks in
 * Awake and again every frame, and starts a looping yoyo pulse on the image's scale.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OnOffEffectButton : MonoBehaviour
{
	public Button btnOnOff;
    public Image imgEffect;
	public GameObject goEffect;
	Tween tween;

	public void Awake()
	{
		OnOff();
		imgEffect.transform.DOScale(0.5f, 0.1f);
		imgEffect.transform.DOScale(0.8f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutCubic);
	}

	public void Update()
	{
		// Polling each frame catches interactable changes made from anywhere, at the cost of one
		// check per frame.
		OnOff();
	}

	void OnOff()
	{
		if (btnOnOff.interactable)
		{
			goEffect.SetActive(true);
            imgEffect.enabled = true;
		}
		else
		{
			goEffect.SetActive(false);
            imgEffect.enabled = false;
		}
	}
}
