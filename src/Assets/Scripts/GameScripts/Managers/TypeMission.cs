public enum TypeMission
{
    Campaign,
    Coop,
    PvP
}
