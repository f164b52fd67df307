/*
 * Final tutorial panel that shows localized text and, when closed, reports completion through the
 * callback stored by Setup and hides itself.
 */
using DG.Tweening;
using System;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine;

public class TutorialStepFinish : TutorialStep
{
	public Text txtDescription;

	Action<object> callBack;
	private void Start()
	{
		txtDescription.text = ScriptLocalization.Get("KEY_41");
	}

	public void OnClickClose()
	{
		callBack.Invoke(null);
		gameObject.SetActive(false);
	}

	public override void Setup(TutrialStepParam param, Action<object> callBack)
	{
		this.callBack = callBack;
	}
}
