/*
 * Serializable row with hp, damage and damage_rpg for one transport at one level.
 */
using System;

[Serializable]
public class ConfigTransportLevelRecord
{
	public int id;

	public int transport_id;

	public int level_id;

	public int hp;

	public int damage;

	public int damage_rpg;
}
