using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Shows one view at a time on the views' canvas; the twin of DialogManager. A view is the child of the
/// canvas with that viewIndex, else it is made from the prefab Resources/View/&lt;ViewIndex&gt;.</summary>
public class ViewManager : SingletonMono<ViewManager>
{
    public event Action<ViewIndex> ChangeViewEvent;

    private Dictionary<ViewIndex, BaseView> dicView = new Dictionary<ViewIndex, BaseView>();

    public BaseView CurrentView { get; private set; }

    public void SwitchView(ViewIndex index)
    {
        DoSwitchView(index);
    }

    public void SwitchView(ViewIndex index, ViewParam param)
    {
        DoSwitchView(index, param);
    }

    public void SwitchView(ViewIndex index, Action callback)
    {
        DoSwitchView(index, null, callback);
    }

    private void DoSwitchView(ViewIndex index, ViewParam param = null, Action callback = null)
    {
        BaseView view = GetView(index);
        if (CurrentView != null && CurrentView != view)
        {
            CurrentView.Hide();
        }
        CurrentView = view;
        view.Show(param, callback);
        ChangeViewEvent?.Invoke(index);
    }

    private BaseView GetView(ViewIndex index)
    {
        if (dicView.TryGetValue(index, out BaseView view) && view != null)
        {
            return view;
        }
        foreach (BaseView child in GetComponentsInChildren<BaseView>(true))
        {
            if (child.viewIndex == index)
            {
                return dicView[index] = child;
            }
        }
        GameObject gameObject = Instantiate(Resources.Load("View/" + index, typeof(GameObject)), transform) as GameObject;
        gameObject.SetActive(false);
        return dicView[index] = gameObject.GetComponent<BaseView>();
    }
}
