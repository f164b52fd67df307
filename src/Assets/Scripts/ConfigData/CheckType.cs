public enum CheckType
{
    check_none,
    check_id,
    check_full
}
