/*
 * Base panel for one tutorial type; subclasses override Setup and invoke the callback when
 * finished.
 */
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine;

public class TutrialStepParam
{
	public ConfigTutorialStepRecord cf;
	public object dataPrevioueStep;
}
public class TutorialStep : MonoBehaviour
{
	public TutorialType index;

	public virtual void Setup(TutrialStepParam param, Action<object> callBack)
	{
	}
}
