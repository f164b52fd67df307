using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>Points at a mission node of the campaign map, as TutorialStepButton points at a button; once the node is
/// selected, hands the mission-info Play button on to the next step.</summary>
public class TutorialStepMissionSelect : TutorialStepButton
{
	private ConfigTutorialStepRecord cf;
	private Action<object> callBack;

	/// <summary>
	/// Name of the Play button of the mission info
	/// </summary>
	[SerializeField]
	private string pathBtnPlay = "BtnMissionPlay";

	public override void Setup(TutrialStepParam param, Action<object> callBack)
	{
		cf = param.cf;
		this.callBack = callBack;
		base.Setup(param, callBack);
	}

	public new void Onclick()
	{
		groupDescription.anchoredPosition3D = new Vector3(cf.anchorPosition.x, cf.anchorPosition.y + 400, cf.anchorPosition.z);
		bg.gameObject.SetActive(false);
		GameObject.Find(cf.path).GetComponent<NodeMission>().OnSelectNodeMission();
		StartCoroutine(WaitButtonPlay());
	}

	private IEnumerator WaitButtonPlay()
	{
		GameObject goBtnPlay = null;
		yield return new WaitUntil(() => (goBtnPlay = GameObject.Find(pathBtnPlay)) != null);
		callBack?.Invoke(goBtnPlay.GetComponent<Button>());
	}
}
