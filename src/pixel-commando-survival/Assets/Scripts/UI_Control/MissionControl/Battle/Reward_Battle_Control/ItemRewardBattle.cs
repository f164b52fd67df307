/*
 * Fills one battle reward slot with an icon and an amount label shown only above one. Materials
 * also get a rarity background and star set from the material config's rare value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardBattle : MonoBehaviour
{
    public Image imgItem;
    public Text txtAmount;
    public Image imgStar;
    public Image imgBgMaterial;

    public void Setup(Sprite sprite, int amount, ObjectType objectType, int objectId)
    {
        // Optional parts are hidden first, so a reused slot does not keep the previous reward's
        // state.
        imgStar.gameObject.SetActive(false);
        imgBgMaterial.gameObject.SetActive(false);
        txtAmount.gameObject.SetActive(false);

        if (objectType == ObjectType.material)
        {
            var config = ConfigManager.configMaterial.GetRecord(objectId);
            imgStar.gameObject.SetActive(true);
            imgBgMaterial.gameObject.SetActive(true);
            SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgBgMaterial, imgStar, config.rare);
        }
        imgItem.sprite = sprite;

        // An amount of 3 shows "x3"; an amount of 1 sets the text "1" but leaves the label hidden.
        if (amount > 1)
        {
            txtAmount.gameObject.SetActive(true);
            txtAmount.text = "x" + amount.ToString();

        }
        else
        {
            txtAmount.text = amount.ToString();
        }

    }
}
