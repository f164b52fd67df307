/*
 * Serializable transport row with prefab name, separate damage rates (base, cover, move), magazine
 * size and RPG radius.
 */
using System;

[Serializable]
public class ConfigTransportRecord
{
	public int id;

	public string enemy_name;

	public string description;

	public string prefab_name;

	public int damage_rate;

	public int damage_rate_cover;

	public int damage_rate_move;

	public int total_Magazine_Bullet;

	public float radius_rpg;
}
