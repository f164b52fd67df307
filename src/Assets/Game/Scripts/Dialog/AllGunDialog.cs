/*
 * Shows every weapon from the weapon config as a cell in one grid and filters the cells by weapon
 * type. Cells are created on the first Setup only and kept in lstElementGunDetail. Each later
 * Setup resets the filter to all guns and refreshes the equip, lock and upgrade markers of every
 * cell. Each filter button hides all cells, shows those whose weaponType matches, sets the title
 * and calls SetActiveButtonSelectMaterial so that only the chosen button is tinted orange.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllGunDialog : BaseDialog
{
    [SerializeField] private Transform transSpawnCellGun;
    [SerializeField] private GameObject prefabCellGun;

    [SerializeField] private Text txtTitle;

    /// <summary>
    /// A Text rather than an Image, so setting its color tints the "all" label itself.
    /// </summary>
    [SerializeField] private Text imgBtnAll;
    [SerializeField] private Image imgBtnAutoGun;
    [SerializeField] private Image imgBtnShotGun;
    [SerializeField] private Image imgBtnHandGun;
    [SerializeField] private Image imgBtnMachineGun;
    [SerializeField] private Image imgBtnSniperGun;

    /// <summary>
    /// Highlight for the selected filter; colorWhite marks the others.
    /// </summary>
    public Color colorOrange;
    public Color colorWhite;

    /// <summary>
    /// Filled once and reused across openings; the filter methods only toggle the active state and
    /// never remove cells.
    /// </summary>
    [HideInInspector] public List<ElementGunDetail> lstElementGunDetail = new List<ElementGunDetail>();

    public override void Setup(DialogParam param)
    {
        // Resets the filter before the cells exist on a first open, so at that point it only sets
        // the title and the button colors.
        OnClickAllGun();
        if (lstElementGunDetail.Count <= 0 || lstElementGunDetail == null)
        {
            // One cell per config record, in config order, each named by its weapon ID.
            foreach (var item in ConfigManager.configWeapon.records)
            {
                GameObject go = Instantiate(prefabCellGun, transSpawnCellGun);
                go.name = "goWeapon" + item.id.ToString();
                var elementGunDetail = go.GetComponent<ElementGunDetail>();
                elementGunDetail.Setup(item.id);
                lstElementGunDetail.Add(elementGunDetail);
            }
        }

        // Runs on every open, after any creation, so the markers reflect equip, level and material
        // changes made since the last open.
        lstElementGunDetail.ForEach((gun) =>
        {
            gun.RefrehElementGunDetail();
        });
    }

    public void OnHideDialog()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.AllGunDialog);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        // Closing goes through the same path as the close button.
        OnHideDialog();
    }

    public void OnClickAllGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.none);
        // Shows every cell regardless of type.
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(true); });
        txtTitle.text = "ALL GUNS";
    }

    public void OnClickAutoGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.auto_gun);
        // Hides all cells first and then re-enables the matches, so cells shown by a previous
        // filter do not stay visible.
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(false); });
        foreach (var item in lstElementGunDetail)
        {
            if (item.weaponType == WeaponType.auto_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
        txtTitle.text = "AUTO GUNS";
    }

    public void OnClickHandGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.hand_gun);
        // Same pattern as the auto-gun filter, matching hand_gun.
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(false); });
        foreach (var item in lstElementGunDetail)
        {
            if (item.weaponType == WeaponType.hand_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
        txtTitle.text = "HAND GUNS";
    }

    public void OnClickShotGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.shotgun);
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(false); });
        foreach (var item in lstElementGunDetail)
        {
            if (item.weaponType == WeaponType.shotgun)
            {
                item.gameObject.SetActive(true);
            }
        }
        txtTitle.text = "SHOT GUNS";
    }

    public void OnClickMachineGun()
    {
        // Same pattern, matching machine_gun; every filter button follows this hide-then-show
        // order.
        SetActiveButtonSelectMaterial(WeaponType.machine_gun);
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(false); });
        foreach (var item in lstElementGunDetail)
        {
            if (item.weaponType == WeaponType.machine_gun)
            {
                item.gameObject.SetActive(true);
            }
        }

        txtTitle.text = "MACHINE GUNS";
    }

    public void OnClickSniperGun()
    {
        SetActiveButtonSelectMaterial(WeaponType.sniper_gun);
        lstElementGunDetail.ForEach(x => { x.gameObject.SetActive(false); });
        foreach (var item in lstElementGunDetail)
        {
            if (item.weaponType == WeaponType.sniper_gun)
            {
                item.gameObject.SetActive(true);
            }
        }
        txtTitle.text = "SNIPER GUNS";
    }

    /// <summary>
    /// For each listed type, exactly one of the six controls ends up orange and the rest white; an
    /// unlisted type falls to default and leaves all colors unchanged.
    /// </summary>
    private void SetActiveButtonSelectMaterial(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.auto_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorOrange;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;

            case WeaponType.hand_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorOrange;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;

            case WeaponType.machine_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorOrange;
                imgBtnSniperGun.color = colorWhite;
                break;

            case WeaponType.shotgun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorOrange;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;

            case WeaponType.sniper_gun:
                imgBtnAll.color = colorWhite;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorOrange;
                break;

            case WeaponType.none:
                imgBtnAll.color = colorOrange;
                imgBtnAutoGun.color = colorWhite;
                imgBtnShotGun.color = colorWhite;
                imgBtnHandGun.color = colorWhite;
                imgBtnMachineGun.color = colorWhite;
                imgBtnSniperGun.color = colorWhite;
                break;

            default:
                break;
        }
    }
}
