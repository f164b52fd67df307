/*
 * Serializable weapon row holding identity and art names, WeaponType, unlock level and part need,
 * cash and gold prices, combat stats, bullet counts and price, power, progress and max-progress
 * values, min and max value, max level and growth factor. ConfigWeapon.GetListWeaponType filters
 * rows on weaponType.
 */
using System;

[Serializable]
public class ConfigWeaponRecord
{
	public int id;

	public string weaponName;

	public string description;

	public string prefabName;

	public string spriteGunPartName;

	public WeaponType weaponType;

	public int userLevelUnlock;

	public int numPartNeed;

	public int costCashBuy;

	public int costGoldBuy;

	public int weaponLevelID;

	public float range;

	public int damage;

	public float accuracy;

	public float rateOfFire;

	public float replaceBulletTime;

	public float criticalRate;

	public int clipSizeBullet;

	public int total_bullet;

	public int costCashBuyBullet;

	public int weaponPower;

	public int progressDamage;

	public int progressAccuracy;

	public int progressRateOfFire;

	public int progressCritical;

	public int maxProgressAccuracy;

	public int maxProgressCritical;

	public int minValue;

	public int maxValue;

	public int maxLevel;

	public float growthFactor;
}
