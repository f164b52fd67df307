/*
 * Settings dialog for look sensitivity, music and effect toggles, language and graphics quality,
 * plus the player's user id and a feedback action. Setup copies stored values into the controls
 * and caches the sound state. Accept writes the chosen graphics level, sensitivity and sound
 * state; Cancel restores the cached values and reloads the saved graphics level once the dialog
 * hides. The graphics choice waits in idKeyGraphicsTemp, with 0 to 3 meaning LOW, REG, HIGH and
 * ULTRA, until Accept stores it under "Graphics".
 */
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(Canvas))]
[AddComponentMenu("I2/Localization/SetLanguage Button")]
public class SettingDialog : BaseDialog
{
    [Header("SENSITIVITY SETTING")]
    public Slider sliderSensitivity;
    public Text txtSensitivity;
    [Header("SOUND")]
    public Toggle toggleBGM;
    public Toggle toggleSFX;


    /// <summary>
    /// Mute state as it was when Setup ran, replayed by Cancel.
    /// </summary>
    bool isMuteBGM;
    bool isMuteSFX;
    /// <summary>
    /// Stored sensitivity from Setup; the slider shows it multiplied by 10, and Cancel puts it
    /// back.
    /// </summary>
    float sensitivity;

    public Image imageFlag;
    public List<Sprite> lsSprite = new List<Sprite>();
    /// <summary>
    /// Index into lsSprite for the shown flag; indices 0 and 1 also select English and Vietnamese.
    /// </summary>
    int indexFlag;


    [SerializeField] private Button btnGraphicsLOW;
    [SerializeField] private Button btnGraphicsREG;
    [SerializeField] private Button btnGraphicsHIGH;
    [SerializeField] private Button btnGraphicsULTRA;

    private int idKeyGraphicsTemp; // luu id temp de bam accept hoac cancel

    public Text uuidLB;
    private string uuid;

    protected override void Awake()
    {
        base.Awake();

        // The label follows the slider while dragging, rounded to a whole number, so 7.4 shows
        // "7".
        sliderSensitivity.onValueChanged.AddListener(sensitivity =>
        {
            txtSensitivity.text = sensitivity.ToString("N0");
        });

        // Run on load so the graphics buttons already mark the saved or detected level.
        SetupGraphics();
    }

    
    /// <summary>
    /// The selected level is marked by disabling its button's Image, and each OnClickGraphics
    /// handler acts only while its own Image is enabled. A stored value outside 0 to 3 leaves the
    /// buttons and idKeyGraphicsTemp untouched.
    /// </summary>
    public void SetupGraphics()
    {

        if (PlayerPrefs.HasKey("Graphics"))
        {
            if (PlayerPrefs.GetInt("Graphics") == 0)
            {
                idKeyGraphicsTemp = 0;
                OnClickGraphicsLOW();
            }
            if (PlayerPrefs.GetInt("Graphics") == 1)
            {
                idKeyGraphicsTemp = 1;
                OnClickGraphicsREG();
            }
            if (PlayerPrefs.GetInt("Graphics") == 2)
            {
                idKeyGraphicsTemp = 2;
                OnClickGraphicsHIGH();
            }
            if (PlayerPrefs.GetInt("Graphics") == 3)
            {
                idKeyGraphicsTemp = 3;
                OnClickGraphicsULTRA();
            }
        }
        else
        { 
            // set default if player first open

            if (DeviceInfo.instance.performanceLevel == DeviceInfo.PerformanceLevel.Ultra
               && (DeviceInfo.instance.formFactor == DeviceInfo.FormFactor.large || DeviceInfo.instance.formFactor == DeviceInfo.FormFactor.undefined))
            {
                // A first run picks a level from DeviceInfo and saves it at once; ULTRA and HIGH
                // need a large or undefined form factor, so an Ultra device with another form
                // factor falls to the last branch and gets LOW, while Medium gives REG.
                idKeyGraphicsTemp = 3;
                PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
                OnClickGraphicsULTRA();
                return;
            }

            if (DeviceInfo.instance.performanceLevel == DeviceInfo.PerformanceLevel.High
              && (DeviceInfo.instance.formFactor == DeviceInfo.FormFactor.large || DeviceInfo.instance.formFactor == DeviceInfo.FormFactor.undefined))
            {
                idKeyGraphicsTemp = 2;
                PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
                OnClickGraphicsHIGH();
                return;
            }

            if (DeviceInfo.instance.performanceLevel == DeviceInfo.PerformanceLevel.Medium)
            {
                idKeyGraphicsTemp = 1;
                PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
                OnClickGraphicsREG();

            }
            else if (DeviceInfo.instance.performanceLevel == DeviceInfo.PerformanceLevel.Low)
            {
                idKeyGraphicsTemp = 0;
                PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
                OnClickGraphicsLOW();

            }
            else
            {
                // set default for system not supported
                idKeyGraphicsTemp = 0;
                PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
                OnClickGraphicsLOW();
            }
        }
        
    }
    public override void Setup(DialogParam param)
    {
        // Sensitivity is kept divided by 10: a stored 0.5 shows as 5 on the slider, and GetFloat
        // yields 0 when the key was never written.
        sensitivity = PlayerPrefs.GetFloat("Sensitivity");
        sliderSensitivity.value = sensitivity * 10;
        txtSensitivity.text = (sensitivity * 10).ToString("N0");

        // Toggles show sound on, so each is the negation of its mute flag.
        toggleBGM.isOn = !SingletonMono<SoundManager>.instance.isMuteBGM;
        toggleSFX.isOn = !SingletonMono<SoundManager>.instance.isMuteSFX;
        isMuteBGM = SingletonMono<SoundManager>.instance.isMuteBGM;
        isMuteSFX = SingletonMono<SoundManager>.instance.isMuteSFX;
        CheckFlag();

        uuid = SingletonMono<FireBaseAuthentication>.instance.userID;
        uuidLB.text = "ID - <color=#00ff00ff>" + uuid + "</color>";
    }

    public int IndexFlag
    {
        get { return indexFlag; }
        // Setting the index also switches the I2 language for indices 0 and 1 and swaps the flag;
        // another index changes only the flag and must lie within lsSprite.
        set {
            indexFlag = value;
            switch (indexFlag)
            {
                case 0:
                    LocalizationManager.CurrentLanguage = "English";
                    break;

                case 1:
                    LocalizationManager.CurrentLanguage = "Vietnamese";
                    break;
            }
            imageFlag.sprite = lsSprite[indexFlag];
        }
    }
    public void CheckFlag()
    {
        // Syncs the flag to the current language by writing the field directly, so the language is
        // not set again; an unrecognized language keeps the previous index.
        switch (LocalizationManager.CurrentLanguage)
        {
            case "English":
                indexFlag = 0;
                break;

            case "Vietnamese":
                indexFlag = 1;
                break;
        }
        imageFlag.sprite = lsSprite[indexFlag];
    }
    public void OnClickToggleBGM()
    {
        // Toggle clicks take effect at once, the toggle's isOn inverted into a mute value.
        SingletonMono<SoundManager>.instance.OnToggleBGM(!toggleBGM.isOn);
    }
    public void OnClickToggleSFX()
    {
        SingletonMono<SoundManager>.instance.OnToggleSFX(!toggleSFX.isOn);
    }
    public void OnClickLeftLanguage()
    {
        // Stepping wraps around the sprite list: left from 0 goes to the last flag, and right from
        // the last goes back to 0.
        if (IndexFlag <= 0)
        {
            IndexFlag = lsSprite.Count - 1;
            return;
        }
        IndexFlag--;
    }

    public void OnClickRightLanguage()
    {
        if (IndexFlag >= lsSprite.Count - 1)
        {
            IndexFlag = 0;
            return;
        }
        IndexFlag++;
    }

    public void OnClickAccept()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.SettingDialog);
        // Only here does the temporary graphics choice reach PlayerPrefs; slider 5 stores
        // sensitivity 0.5, and sound is reapplied from the toggles.
        PlayerPrefs.SetInt("Graphics", idKeyGraphicsTemp);
        PlayerPrefs.SetFloat("Sensitivity", (sliderSensitivity.value / 10));
        SingletonMono<SoundManager>.instance.OnToggleSFX(!toggleSFX.isOn);
        SingletonMono<SoundManager>.instance.OnToggleBGM(!toggleBGM.isOn);
    }

    public void OnClickCancel()
    {
        // Restoring runs in the hide callback: slider and label return to the cached sensitivity,
        // SetupGraphics reloads the saved level and drops the temporary choice, and the mute flags
        // cached in Setup undo any toggle clicks.
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.SettingDialog, () =>
        {
            sliderSensitivity.value = sensitivity * 10;
            txtSensitivity.text = (sensitivity * 10).ToString("N2");
            SetupGraphics();
            SingletonMono<SoundManager>.instance.OnToggleSFX(isMuteSFX);
            SingletonMono<SoundManager>.instance.OnToggleBGM(isMuteBGM);
        });
    }

    #region Back android
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        OnClickCancel();
    }
    #endregion


    /// <summary>
    /// Marks LOW by hiding its Image and showing the others; the REG, HIGH and ULTRA handlers do
    /// the same with values 1 to 3.
    /// </summary>
    public void OnClickGraphicsLOW()
    {
        if (btnGraphicsLOW.GetComponent<Image>().enabled)
        {
            idKeyGraphicsTemp = 0;
            btnGraphicsLOW.GetComponent<Image>().enabled = false;
            btnGraphicsREG.GetComponent<Image>().enabled = true;
            btnGraphicsHIGH.GetComponent<Image>().enabled = true;
            btnGraphicsULTRA.GetComponent<Image>().enabled = true;
        }
    }
    public void OnClickGraphicsREG()
    {
        if (btnGraphicsREG.GetComponent<Image>().enabled)
        {
            idKeyGraphicsTemp = 1;
            btnGraphicsLOW.GetComponent<Image>().enabled = true;
            btnGraphicsREG.GetComponent<Image>().enabled = false;
            btnGraphicsHIGH.GetComponent<Image>().enabled = true;
            btnGraphicsULTRA.GetComponent<Image>().enabled = true; 
        }
    }
    public void OnClickGraphicsHIGH()
    {
        if (btnGraphicsHIGH.GetComponent<Image>().enabled)
        {
            idKeyGraphicsTemp = 2;
            btnGraphicsLOW.GetComponent<Image>().enabled = true;
            btnGraphicsREG.GetComponent<Image>().enabled = true;
            btnGraphicsHIGH.GetComponent<Image>().enabled = false;
            btnGraphicsULTRA.GetComponent<Image>().enabled = true;
        }
    }
    public void OnClickGraphicsULTRA()
    {
        if (btnGraphicsULTRA.GetComponent<Image>().enabled)
        {
            idKeyGraphicsTemp = 3;
            btnGraphicsLOW.GetComponent<Image>().enabled = true;
            btnGraphicsREG.GetComponent<Image>().enabled = true;
            btnGraphicsHIGH.GetComponent<Image>().enabled = true;
            btnGraphicsULTRA.GetComponent<Image>().enabled = false;
        }
    }

    public void OnFeedback()
    {
        SingletonMono<EmailServiceManager>.instance.SendFeedBack();
    }
}
