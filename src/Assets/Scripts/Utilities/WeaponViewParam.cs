public class WeaponViewParam : ViewParam
{
	public int idWeapon;
}
