public enum TypeContainInShop
{
    Packs,
    Cash,
    Gold,
    Equip,
    Support,
    Market
}
