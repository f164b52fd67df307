public class ShopviewParam : ViewParam
{
	public TypeContainInShop typeContainInShop;
}
