/*
 * Shows the result of a weapon upgrade: one DetailResultUpgrade row for each material type named
 * in the parameter's content strings, and a power line with the new total and the gain. Setup
 * plays the success sound, fills the rows and writes the power text, and Continue or the back
 * button closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UpgradeSuccessDialog : BaseDialog {

    [SerializeField] private Text txtWeaponPower;
    [SerializeField] private List<DetailResultUpgrade> detailRestultUpgrade;
    private UpgradeSuccessDialogParam upgradeSucessparam;
    /// <summary>
    /// Rows used when a stat is at max level, in the same dot-separated layout as the content
    /// strings: a leading number, then three rich-text fields.
    /// </summary>
    private const string damageConst = "1.<size=50><color=#ffffffff>DAMAGE</color></size>.<size=50><color=#ffffffff>FULL</color></size>.<size=50><color=#ffffffff>FULL</color></size>";
    private const string criticalConst = "2.<size=50><color=#ffffffff>CRITICAL</color></size>.<size=50><color=#ffffffff>FULL</color></size>.<size=50><color=#ffffffff>FULL</color></size>";
    private const string accuracyConst = "3.<size=50><color=#ffffffff>ACCURACY</color></size>.<size=50><color=#ffffffff>FULL</color></size>.<size=50><color=#ffffffff>FULL</color></size>";
    public override void Setup(DialogParam param)
    {
        upgradeSucessparam = param as UpgradeSuccessDialogParam;
        SingletonMono<SoundManager>.instance.UpgradeSuccessSFX();
        var arrayContent = upgradeSucessparam.txtContent;
        for (int i = 0; i < arrayContent.Length; i++)
        {
            // Empty entries are skipped; any other entry is split on '.', and its first field must
            // parse as an integer, which is cast to MaterialType to pick the row.
            if (arrayContent[i] != string.Empty)
            {
                var arrayContentElement = arrayContent[i].Split('.');
                MaterialType mat = (MaterialType)(int.Parse(arrayContentElement[0]));
                var _detailDetailResultUpgrade = detailRestultUpgrade.Find(e => e.materialType == mat);
                // An entry with two or fewer fields, such as "1.5", is treated as max level and
                // the matching constant is shown instead; longer entries are passed on whole.
                if (arrayContentElement.Length <= 2) // max level
                {
                    switch (mat)
                    {
                        case MaterialType.damage:
                            string[] damage = damageConst.Split('.');
                            _detailDetailResultUpgrade.OnSetUp(damage);
                            break;

                        case MaterialType.critical:
                            string[] critical = criticalConst.Split('.');
                            _detailDetailResultUpgrade.OnSetUp(critical);
                            break;

                        case MaterialType.accuracy:
                            string[] accuracy = accuracyConst.Split('.');
                            _detailDetailResultUpgrade.OnSetUp(accuracy);
                            break;
                    }

                }
                else
                {
                    _detailDetailResultUpgrade.OnSetUp(arrayContentElement);
                }
            }

        }
        // Both numbers are scaled by powerFactor, the total after adding powerFoot: total 100,
        // powerFoot 20, factor 2 and a gain of 5 give "POWER: 240" followed by a green " +10".
        txtWeaponPower.text = "POWER: " + ((upgradeSucessparam.totalWeaponPower + ConfigManager.configDefault.powerFoot) *  ConfigManager.configDefault.powerFactor) + "<color=#109728>" +" +" + (upgradeSucessparam.amountWeaponPowerUpgrade * ConfigManager.configDefault.powerFactor)+"</color>";
        
    }
    public void OnClickContinue()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.UpgradeSuccessDialog);
    }
    #region Back android
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        OnClickContinue();
    }
    #endregion
}
