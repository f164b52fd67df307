/*
 * Brings the dialog manager's canvas to the front as a screen overlay; OK closes the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyAccountLoginDialog : BaseDialog
{
    public override void Setup(DialogParam param)
    {
        var manager = SingletonMono<DialogManager>.instance;
        var canvas = manager.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Sets the shared DialogManager canvas, not this dialog's own canvas, so the change
        // applies to every dialog it hosts.
        canvas.sortingOrder = 11;
    }
    public void OnClickOk()
    {
        Application.Quit();
    }
}
