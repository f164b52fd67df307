/*
 * Runs the tutorial as big steps, each holding a list of mini-step ids from config. Start restores
 * the saved big-step index and, if the tutorial is unfinished, creates one hidden panel per
 * tutorial type. StartBigStep advances the index, and LoopCheckMiniStep shows each mini-step on
 * its panel with a callback that stores the panel's result and recurses into the next one. When
 * the last big step ends, or the app quits mid-tutorial, progress is saved and isDoneTutorial is
 * set.
 */
using DG.Tweening;
using Firebase.Analytics;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : SingletonMono<TutorialManager>
{
	ConfigTutorialRecord cf_Step;
	ConfigTutorialStepRecord cf_miniStep;
	[SerializeField]
	int index_Step;
	[SerializeField]
	int index_MiniStep = -1;
	List<int> lsMiniStep = new List<int>();
	TutorialStep currentStep;
	/// <summary>
	/// Data handed from a finished mini-step to the next one's Setup.
	/// </summary>
	object dataPrevStep;
	[HideInInspector]
	public Camera camUI;
	[SerializeField]
	private Canvas parentCanvas;
	[SerializeField]
	private Camera cameraUIView;
	[SerializeField]
	private Camera cameraUIDialog;
	private PlayerTutorialData playerTutorialData;

	[HideInInspector]
	public bool isDoneTutorial;
	TutorialType[] keys = new TutorialType[]
			{
				TutorialType.TutorialStepButton,
				TutorialType.TutorialStepIngame,
				TutorialType.TutorialStepMissionSelect,
				TutorialType.TutorialStepFinish
			};

	Dictionary<TutorialType, TutorialStep> dicStep = new Dictionary<TutorialType, TutorialStep>();

	private IEnumerator Start()
	{
		yield return new WaitUntil(() => SingletonMono<BootLoaderManager>.instance.isInitDataCompleted);
		yield return new WaitUntil(() => SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel > 0);
		playerTutorialData = SingletonMono<DataAPIManager>.instance.GetTutorialData();
		if (playerTutorialData != null)
		{
			// Without saved data, the serialized value is kept.
			index_Step = playerTutorialData.indexStep;
		}

		if (index_Step < ConfigManager.configTutorial.records.Count)
		{
			StartTutorial();
			isDoneTutorial = false;
		}
		else
		{
			DoneTutorial();
		}
	}

	public void StartTutorial()
	{
		for (int i = 0; i < keys.Length; i++)
		{
			var key = keys[i].ToString();
			// Each prefab is loaded from Resources under Tutorial/ plus the enum name, stretched
			// over parentCanvas with zero offsets, and left inactive until a mini-step uses it.
			GameObject go = Instantiate(Resources.Load("Tutorial/" + key, typeof(GameObject))) as GameObject;
			dicStep[keys[i]] = go.GetComponent<TutorialStep>();
			go.transform.SetParent(parentCanvas.transform);
			RectTransform rect_go = go.GetComponent<RectTransform>();
			rect_go.offsetMin = Vector2.zero;
			rect_go.offsetMax = Vector2.zero;
			rect_go.localScale = Vector3.one;
			rect_go.localPosition = Vector3.zero;
			go.SetActive(false);
		}
	}

	public void StartBigStep()
	{
		// Advances before loading, so a saved index of 0 loads the record for 1.
		index_Step++;
		index_MiniStep = -1;
		cf_Step = ConfigManager.configTutorial.GetRecord(index_Step);
		lsMiniStep.Clear();
		lsMiniStep = cf_Step.GetStep();
		LoopCheckMiniStep();
	}

	public bool CheckStepTutorial(int stepIndex)
	{
		if (stepIndex == index_Step) { return true; }
		return false;
	}

	private void LoopCheckMiniStep()
	{
		index_MiniStep++;
		if (index_MiniStep < lsMiniStep.Count)
		{
			cf_miniStep = ConfigManager.configTutorialStep.GetRecord(lsMiniStep[index_MiniStep]);
			// Mini-step id 9 moves the tutorial canvas to the dialog camera.
			if (cf_miniStep.id == 9)
			{
				SetCameraUI(false);
			}
			if (currentStep != null)
			{
				currentStep.gameObject.SetActive(false);
			}
			currentStep = dicStep[cf_miniStep.tutorialType];
			currentStep.gameObject.SetActive(true);
			TutrialStepParam param = new TutrialStepParam();
			param.cf = cf_miniStep;
			param.dataPrevioueStep = dataPrevStep;

			// The panel calls back when it is done, and the callback stores its data and recurses,
			// so mini-steps chain without a loop here.
			currentStep.Setup(param, (object x) =>
			{
				dataPrevStep = x;
				LoopCheckMiniStep();
			});
			FirebaseAnalytics.LogEvent("TUTORIAL", "tutorialStep", cf_miniStep.id);
		}
		else
		{
			// Progress is saved only after the final big step. Earlier big steps only hide the
			// panel.
			if (index_Step >= ConfigManager.configTutorial.records.Count)
			{
				playerTutorialData.indexStep = index_Step;
				SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
				SingletonMono<DataAPIManager>.instance.UpdateTutorialData(playerTutorialData, (isOk) =>
				{
					SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
				});
				DoneTutorial();
			}
			currentStep.gameObject.SetActive(false);
		}
	}

	public void DoneTutorial()
	{
		isDoneTutorial = true;
	}

	public void SetCameraUI(bool isView)
	{
		if (isView)
		{
			parentCanvas.worldCamera = cameraUIView;
		}
		else
		{
			parentCanvas.worldCamera = cameraUIDialog;
		}
		// TutorialStepButton projects positions with camUI, so it must match the camera rendering
		// the canvas.
		camUI = parentCanvas.worldCamera;
	}

	private void OnApplicationQuit()
	{
		if (SingletonMono<BootLoaderManager>.instance.isInitDataCompleted && !isDoneTutorial)
		{
			// When quitting mid-tutorial without the weapon under key 2, all data is reset and
			// nothing is saved. Otherwise the index jumps to the record count, so the tutorial
			// counts as finished on the next start.
			if(!SingletonMono<DataAPIManager>.instance.GetWeaponAvailableData().ContainsKey(DataKeyUtilites.ToKey(2)))
			{
				SingletonMono<DataAPIManager>.instance.ResetAllData();
				return;
			}
			playerTutorialData.indexStep = ConfigManager.configTutorial.records.Count;
			SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
			SingletonMono<DataAPIManager>.instance.UpdateTutorialData(playerTutorialData, (isOk) =>
			{
				SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
			});
			DoneTutorial();
		}
	}
}
