/*
 * Forces an update prompt. Setup switches the dialog canvas to screen-space overlay with sorting
 * order 11, and the update button opens a fixed store URL and then hides the dialog.
 */
using UnityEngine;

public class ForceUpdateDialog : BaseDialog
{
    public override void Setup(DialogParam param)
    {
        Canvas canvas = SingletonMono<DialogManager>.instance.GetComponent<Canvas>();

        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 11;
    }

    public void OnClickUpdate()
    {

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.renlara.strikebackultra");
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.ForceUpdateDialog);
    }
}
