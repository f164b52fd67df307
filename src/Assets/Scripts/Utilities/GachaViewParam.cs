public class GachaViewParam : ViewParam
{
	public int idWeapon;
	public int idMaterialType;
}
