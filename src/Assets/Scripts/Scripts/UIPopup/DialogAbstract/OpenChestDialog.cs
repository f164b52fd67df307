/*
 * Shows the item and amount needed to open a chest, both taken from the OpenChestDialogParam. When
 * canOpen is false the amount turns red and the open button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(Canvas))]
public class OpenChestDialog : BaseDialog
{
    [SerializeField]
    private Text txtAmountRequire;
    [SerializeField]
    private Image imgItemRequire;
    [SerializeField]
    private Button btnOpenChest;

    public override void Setup(DialogParam param)
    {
        OpenChestDialogParam chestParam = (OpenChestDialogParam)param;
        txtAmountRequire.text = chestParam.openChestData.itemAmountRequire.ToString();
        imgItemRequire.sprite = chestParam.openChestData.spriteItemRequire;
        txtAmountRequire.color = chestParam.openChestData.canOpen ? Color.white : Color.red;
        btnOpenChest.interactable = chestParam.openChestData.canOpen;
    }

    public void HideDialog()
    {
        // Hides by this dialog's own index rather than a fixed DialogIndex.
        SingletonMono<DialogManager>.instance.HideDialog(index);
    }
}
