/*
 * Shows the mission number from a PlayBattleDialogParam and makes the play button clickable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class PlayBattleDialog : BaseDialog
{
    public Button btnPlay;
    public Text txtMissionNumber;
    public Text txtMissionDifficultLevel;

    private PlayBattleDialogParam playParam;

    public override void Setup(DialogParam param)
    {
        // The as cast yields null for other parameter types, and the next line reads idMission
        // from the result.
        playParam = param as PlayBattleDialogParam;
        txtMissionNumber.text = "Mission: " + playParam.idMission.ToString();
        btnPlay.interactable = true;
    }

    public void HideDialog()
    {
        // Only asks for a hide while the dialog is active and enabled, so a repeated call after it
        // is closed does nothing.
        if (isActiveAndEnabled)
        {
            SingletonMono<DialogManager>.instance.HideDialog(index);
        }
    }

    public void Play() {
    }
}
