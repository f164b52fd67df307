public enum SkinPropertyType
{
    headshot_cash
}
