/*
 * Asks the player to confirm quitting. Confirm calls Application.Quit; Cancel and the back key
 * close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitDialog : BaseDialog
{
    public void ClickQuitGame()
    {
        Application.Quit();
    }

    public void ClickCancel()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.QuitDialog);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        ClickCancel();
    }
}
