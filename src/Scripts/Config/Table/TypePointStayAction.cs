public enum TypePointStayAction
{
    None,
    MoveAroundPoint,
    CrouchMoveArroundPoint
}
