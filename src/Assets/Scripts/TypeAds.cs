namespace MyUtils
{
    public enum TypeAds
    {
        UnityADS
    }
}
