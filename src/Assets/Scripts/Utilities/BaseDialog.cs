/*
 * Base for every dialog DialogManager creates: Show sets the canvas sorting order, activates the
 * object, hands the parameter to Setup and starts a coroutine that runs PreShow, OnShow with the
 * child BaseDialogAnimation's show animation, then ShowDone and the callback. Hide runs the mirror
 * sequence and deactivates the object last. Subclasses override the virtual hooks; those that
 * override ShowDone or HideDone without calling base leave isActive stale, and
 * DialogManager.HideAllDialog relies on that flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class BaseDialog : MonoBehaviour
{
	/// <summary>
	/// True only between ShowDone and HideDone.
	/// </summary>
	public bool isActive;

	public DialogIndex index;

	private BaseDialogAnimation animationDialog;

	private Canvas canvas;

	protected virtual void Awake()
	{
		canvas = base.gameObject.GetComponent<Canvas>();
		// Found once here; both coroutines call it without a null check, so a BaseDialogAnimation
		// must sit in this object's hierarchy.
		animationDialog = GetComponentInChildren<BaseDialogAnimation>();
	}

	public void Show(int sortOder, DialogParam param = null, Action callback = null)
	{
		canvas.sortingOrder = sortOder;
		// Activation comes before StartCoroutine because Unity cannot start a coroutine on an
		// inactive GameObject.
		base.gameObject.SetActive(value: true);
		StopCoroutine(ProgessShow());
		// Setup runs before the coroutine, so PreShow and OnShow already see the parameter.
		Setup(param);
		StartCoroutine(ProgessShow(callback));
	}

	private IEnumerator ProgessShow(Action callback = null)
	{
		PreShow();
		// A zero-second wait resumes on a later frame, splitting PreShow from OnShow and the
		// animation start from ShowDone.
		yield return new WaitForSeconds(0f);
		OnShow();
		animationDialog.ShowAnimation();
		yield return new WaitForSeconds(0f);
		ShowDone();
		callback?.Invoke();
	}

	public void Hide(Action callback = null)
	{
		StopCoroutine(ProgessHide());
		StartCoroutine(ProgessHide(callback));
	}

	private IEnumerator ProgessHide(Action callback = null)
	{
		PreHide();
		yield return new WaitForSeconds(0f);
		OnHide();
		animationDialog.HideAnimation();
		yield return new WaitForSeconds(0f);
		HideDone();
		callback?.Invoke();
		// Deactivation runs after the callback, so the callback still sees the dialog as active.
		base.gameObject.SetActive(value: false);
	}

	public virtual void Setup()
	{
	}

	public virtual void Setup(DialogParam param)
	{
	}

	public virtual void PreShow()
	{
	}

	public virtual void OnShow()
	{
	}

	public virtual void ShowDone()
	{
		isActive = true;
	}

	public virtual void PreHide()
	{
	}

	public virtual void OnHide()
	{
	}

	public virtual void HideDone()
	{
		isActive = false;
	}

	public virtual void OnBackAndroid()
	{
	}
}
