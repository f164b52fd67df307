public enum RandomType
{
    random_normal,
    random_by_userlv,
    random_by_userlv_coll
}
