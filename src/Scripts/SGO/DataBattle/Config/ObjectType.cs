public enum ObjectType
{
    gun,
    gun_part,
    item,
    item_battle,
    material,
    skin
}
