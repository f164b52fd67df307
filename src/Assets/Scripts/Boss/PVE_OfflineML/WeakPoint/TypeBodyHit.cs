public enum TypeBodyHit
{
    NORMAL,
    HEAD
}
