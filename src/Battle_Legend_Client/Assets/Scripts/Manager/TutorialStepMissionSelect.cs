using System.Collections;
using DG.Tweening;
using System;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine;

/// <summary>Points at a mission node of the campaign map; once it is selected, hands the mission-info Play button
/// on to the next step.</summary>
public class TutorialStepMissionSelect : TutorialStep
{
	public RectTransform rect_Bound;
	public RectTransform bg;
	private ConfigTutorialStepRecord cf;
	private NodeMission nodeMission;
	private Action<object> callBack;

	public Text txtDescription;
	public RectTransform groupDescription;
	public CanvasGroup canvasGroupDescription;

	/// <summary>
	/// Name of the Play button of the mission info
	/// </summary>
	[SerializeField]
	private string pathBtnPlay = "BtnMissionPlay";

	public override void Setup(TutrialStepParam param, Action<object> callBack)
	{
		bg.gameObject.SetActive(false);
		bg.localScale = Vector3.one * 200;
		cf = param.cf;
		txtDescription.text = ScriptLocalization.Get(cf.keyDescription);
		canvasGroupDescription.DOFade(0, 0);
		groupDescription.DOAnchorPos3D(new Vector3(cf.anchorPosition.x, cf.anchorPosition.y + 400, cf.anchorPosition.z), 0);
		StopCoroutine("WaitCallBack");
		StartCoroutine("WaitCallBack", callBack);
	}

	private IEnumerator WaitCallBack(Action<object> callBack)
	{
		float floatInitTween = 0;
		yield return new WaitForSeconds(cf.timeDelay);
		GameObject go = GameObject.Find(cf.path);

		RectTransform rect_go = go.GetComponent<RectTransform>();
		Vector3[] v = new Vector3[4];
		rect_go.GetWorldCorners(v);

		float x = (v[0].x + v[3].x) * 0.5f;
		float y = (v[0].y + v[1].y) * 0.5f;
		Vector3 posWorld = new Vector3(x, y, v[0].z);

		Vector2 pos2dWorld = RectTransformUtility.WorldToScreenPoint(SingletonMono<TutorialManager>.instance.camUI, posWorld);
		Vector2 pos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_Bound, pos2dWorld, SingletonMono<TutorialManager>.instance.camUI, out pos);

		bg.DOAnchorPos(pos, 0).OnComplete(() =>
		{
			bg.gameObject.SetActive(true);
			bg.DOScale(Vector3.one * 50, 0.15f);
			if (txtDescription.text != string.Empty)
			{
				DOTween.To(() => floatInitTween, endValue => floatInitTween = endValue, 10, 0)
				.OnComplete(() =>
				{
					canvasGroupDescription.DOFade(1, 0.25f);
					groupDescription.DOAnchorPos3D(cf.anchorPosition, 0.2f);
				});
			}
		});
		nodeMission = go.GetComponent<NodeMission>();
		this.callBack = callBack;
	}

	public void Onclick()
	{
		groupDescription.anchoredPosition3D = new Vector3(cf.anchorPosition.x, cf.anchorPosition.y + 400, cf.anchorPosition.z);
		bg.gameObject.SetActive(false);
		nodeMission.OnSelectNodeMission();
		StartCoroutine(WaitButtonPlay());
	}

	private IEnumerator WaitButtonPlay()
	{
		GameObject goBtnPlay = null;
		yield return new WaitUntil(() => (goBtnPlay = GameObject.Find(pathBtnPlay)) != null);
		callBack?.Invoke(goBtnPlay.GetComponent<Button>());
	}
}
