/*
 * Tells the player no ad is available; OK and the Android back key both close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotAvailableAdsDialog : BaseDialog
{
    public void ClickOk()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotAvailableAdsDialog);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        ClickOk();
    }
}
