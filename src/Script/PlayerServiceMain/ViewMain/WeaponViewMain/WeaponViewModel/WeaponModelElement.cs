using System.Collections.Generic;
using UnityEngine;

/// <summary>A weapon model of the weapon screen, with the materials of its skins.</summary>
public class WeaponModelElement : MonoBehaviour
{
    [SerializeField]
    private Renderer rendererWeapon;

    /// <summary>
    /// Material of each skin of the weapon, in skin order (skin 1 first)
    /// </summary>
    [SerializeField]
    private List<Material> listMaterialSkin;

    public void SetMaterialSkin(int idSkin)
    {
        rendererWeapon.material = listMaterialSkin[idSkin - 1];
    }
}
