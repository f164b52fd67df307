using System;
using System.Collections;
using UnityEngine;

/// <summary>A full-screen view on the ViewManager's canvas; the twin of BaseDialog.</summary>
public class BaseView : MonoBehaviour
{
	public bool isActive;

	public ViewIndex viewIndex;

	protected virtual void Awake()
	{
	}

	public void Show(ViewParam param = null, Action callback = null)
	{
		base.gameObject.SetActive(value: true);
		Setup(param);
		StartCoroutine(ProgessShow(callback));
	}

	private IEnumerator ProgessShow(Action callback = null)
	{
		PreShow();
		yield return null;
		OnShow();
		yield return null;
		ShowDone();
		callback?.Invoke();
	}

	public void Hide(Action callback = null)
	{
		StartCoroutine(ProgessHide(callback));
	}

	private IEnumerator ProgessHide(Action callback = null)
	{
		PreHide();
		yield return null;
		OnHide();
		yield return null;
		HideDone();
		callback?.Invoke();
		base.gameObject.SetActive(value: false);
	}

	public virtual void Setup(ViewParam param)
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

	public virtual void ActionWithParam(object param = null)
	{
	}
}
