/*
 * Fills a material slot's icon, background and star images from a material config record. Records
 * whose material type differs from this slot's materialType are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MaterialObjectInfo : MonoBehaviour {

	public MaterialType materialType;
	public Image imgMaterial;
	public Image imgBgMaterial;
	public Image imgStarMaterial;
	public GameObject buttonCancel;
	public GameObject imgBlock;
	public Image imgMaterialEmpty;

	public void Setup(ConfigMaterialRecord configMaterial){
		if(configMaterial.materialType != materialType){
			return;
		}
		// The sprite is looked up by the record's image name; a name missing from the dictionary
		// makes the indexer throw.
		imgMaterial.sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[configMaterial.image_name];
		imgBgMaterial.gameObject.SetActive(true);
		imgStarMaterial.gameObject.SetActive(true);
		// Background and stars are styled by the record's rarity.
		SingletonMono<SystemUIControl>.instance.SetBgRareMaterial(imgBgMaterial, imgStarMaterial, configMaterial.rare);
	}

}
