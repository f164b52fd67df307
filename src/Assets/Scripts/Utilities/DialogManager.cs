/*
 * Singleton that builds one instance of every dialog in DialogConfig.keys under rootObject at
 * Start and then shows and hides them by DialogIndex. It counts open dialogs so that each newly
 * shown one gets a sorting order above the last and keeps shownDialogs in show order, so the
 * dialog to report as topmost can be recovered after a hide. Show and hide requests pass on to the
 * dialog's own BaseDialog.Show and Hide coroutines, and each one's callback runs when that
 * sequence ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : SingletonMono<DialogManager>
{
    public Transform rootObject;

    private BaseDialog currentDialog;

    private Dictionary<DialogIndex, BaseDialog> dicDialog = new Dictionary<DialogIndex, BaseDialog>();

    /// <summary>
    /// Base sorting order read from this object's Canvas; dialogs are stacked above it.
    /// </summary>
    private int sortOder;

    /// <summary>
    /// Open-dialog count; it rises on every show, even of an already shown dialog, and falls on
    /// every hide.
    /// </summary>
    private int numberDialogShow;

    /// <summary>
    /// Show order without duplicates: a re-shown dialog is moved to the end.
    /// </summary>
    private List<BaseDialog> shownDialogs = new List<BaseDialog>();

    /// <summary>
    /// With a base of 10, the first DoShowDialog call yields 11 and a second 12, because the count
    /// is raised before this is read.
    /// </summary>
    public int CurrentSortOder => numberDialogShow + sortOder;

    public BaseDialog CurrentHighestOrderDialog
    {
        get
        {
            // Reports null once the count reaches zero, whatever the field still holds.
            return (numberDialogShow <= 0) ? null : currentDialog;
        }
        private set
        {
            currentDialog = value;
        }
    }

    private void Start()
    {
        // Needs a Canvas on this GameObject; Init runs only after the base order is read.
        sortOder = base.gameObject.GetComponent<Canvas>().sortingOrder;
        Init();
    }

    private void Init()
    {
        for (int i = 0; i < DialogConfig.keys.Length; i++)
        {
            string name = DialogConfig.keys[i].ToString();
            // Resources.Load looks for the prefab by the enum name under "Dialog/"; Instantiate
            // then makes the single copy used for this index.
            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Dialog/" + name, typeof(GameObject))) as GameObject;
            dicDialog[DialogConfig.keys[i]] = gameObject.GetComponent<BaseDialog>();
            gameObject.transform.SetParent(rootObject);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            // Zero offsets place the rect's edges on its anchors after reparenting.
            component.offsetMin = Vector2.zero;
            component.offsetMax = Vector2.zero;
            component.localScale = Vector3.one;
            // Deactivated at once, so each dialog stays hidden until ShowDialog runs.
            gameObject.SetActive(value: false);
            component.localPosition = Vector3.zero;
        }
    }

    public void ShowDialog(DialogIndex index)
    {
        DoShowDialog(index);
    }

    public void ShowDialog(DialogIndex index, DialogParam param)
    {
        DoShowDialog(index, param);
    }

    public void ShowDialog(DialogIndex index, Action callback)
    {
        DoShowDialog(index, null, callback);
    }

    public void ShowDialog(DialogIndex index, DialogParam param, Action callBack)
    {
        DoShowDialog(index, param, callBack);
    }

    private void DoShowDialog(DialogIndex index, DialogParam param = null, Action callBack = null)
    {
        numberDialogShow++;
        CurrentHighestOrderDialog = dicDialog[index];
        // Remove then Add moves a re-shown dialog to the top of the stack instead of listing it
        // twice.
        shownDialogs.Remove(dicDialog[index]);
        shownDialogs.Add(dicDialog[index]);
        dicDialog[index].Show(instance.CurrentSortOder, param, delegate
        {
            callBack?.Invoke();
        });
    }

    public void HideDialog(DialogIndex index, Action callBack = null)
    {
        numberDialogShow--;
        shownDialogs.Remove(dicDialog[index]);
        // After a hide, the last dialog still in shownDialogs becomes the topmost one, or null
        // when none remain.
        CurrentHighestOrderDialog = (shownDialogs.Count > 0) ? shownDialogs[shownDialogs.Count - 1] : null;
        dicDialog[index].Hide(delegate
        {
            callBack?.Invoke();
        });
    }

    public void HideAllDialog()
    {
        // Counters and stack reset at once; only dialogs whose ShowDone has run (isActive) get a
        // Hide call, and no callback is passed.
        numberDialogShow = 0;
        shownDialogs.Clear();
        CurrentHighestOrderDialog = null;
        foreach (KeyValuePair<DialogIndex, BaseDialog> item in dicDialog)
        {
            if (item.Value.isActive)
            {
                item.Value.Hide();
            }
        }
    }

    public bool GetCurrentDialog(DialogIndex index, out BaseDialog dialog_)
    {
        // Checks the GameObject's own active flag, which is true from the start of Show until the
        // end of the hide coroutine.
        if (dicDialog[index].gameObject.activeSelf)
        {
            dialog_ = dicDialog[index];
            return true;
        }
        dialog_ = null;
        return false;
    }
}
