/*
 * Shows the spider boss info panel, built the same way as the shield boss panel. It pauses the
 * game, widens the background, and after a 0.25 second delay types the name, one tip and a
 * localized info text. The close button shows only after the info text ends. txtTip_2 is cleared
 * but never filled here. HideDialog restores timeScale to 1, resets the labels and hides all
 * dialogs.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BossSpiderMachineInfoDialog : BaseDialog
{
	#region Field

	public GameObject goBackGround;
	public GameObject btnOffDialog;
	public Text txtTip_1;
	public Text txtTip_2;
	public Text txtBossName;
	public Text txtInfo;

	private Tween tw;
	#endregion

	#region PublicMethod

	public override void Setup(DialogParam dialogParam)
	{
		base.Setup();

		btnOffDialog.SetActive(false);
		goBackGround.transform.localScale = new Vector3(0, 1, 1);
		txtTip_1.text = string.Empty;
		txtTip_2.text = string.Empty;
		txtBossName.text = string.Empty;
		txtInfo.text = string.Empty;
		ScaleUI();
	}
	#endregion

	#region PrivateMethod

	private void ScaleUI()
	{
		// Gameplay stays frozen until HideDialog sets timeScale back to 1, so every tween below
		// needs SetUpdate(true) to move.
		Time.timeScale = 0;

		float tweenFloat = 0;
		string stringTip1 = string.Empty;
		string stringBossName = string.Empty;
		string stringInfo = string.Empty;

		goBackGround.transform.DOScale(1f, 0.2f).SetUpdate(true);
		SingletonMono<SoundManager>.instance.TickDescriptionSFX();
		// Killing tw before this delay completes skips its OnComplete, so none of the text tweens
		// begin.
		tw = DOTween.To(() => tweenFloat, x => tweenFloat = x, 1, 0.25f).OnComplete(() =>
		 {
			 DOTween.To(() => stringBossName, x => stringBossName = x, "BOSS MACHINE SPIDER", 0.25f).OnUpdate(() =>
			  {
				  txtBossName.text = stringBossName;
			  }).SetUpdate(true);
			 DOTween.To(() => stringTip1, x => stringTip1 = x, "WEAK POINT: SHOOT", 0.25f).OnUpdate(() =>
			 {
				 txtTip_1.text = stringTip1;
			 }).SetUpdate(true);
			 // DOTween's string tween reveals the text one character at a time, and OnUpdate
			 // copies each partial string into the label. At 1.25 seconds this is the longest
			 // tween, and the close button waits for it.
			 DOTween.To(() => stringInfo, x => stringInfo = x, ScriptLocalization.Get("KEY_6"), 1.25f).OnUpdate(() =>
			 {
				 txtInfo.text = stringInfo;
			 }).OnComplete(() =>
			 {
				 btnOffDialog.SetActive(true);
			 }).SetUpdate(true);
		 }).SetUpdate(true);
	}
	public void HideDialog()
	{
		if (tw != null)
		{
			tw.Kill();
		}
		Time.timeScale = 1;
		goBackGround.transform.localScale = new Vector3(0, 1, 1);
		txtTip_1.text = string.Empty;
		txtTip_2.text = string.Empty;
		txtBossName.text = string.Empty;
		txtInfo.text = string.Empty;
		btnOffDialog.SetActive(false);
		SingletonMono<DialogManager>.instance.HideAllDialog();
	}

	public override void OnBackAndroid()
	{
		base.OnBackAndroid();
		SingletonMono<SoundManager>.instance.ButtonSFX();
		HideDialog();
	}
	#endregion
}
