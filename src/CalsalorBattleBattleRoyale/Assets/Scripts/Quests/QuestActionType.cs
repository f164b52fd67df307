public enum QuestActionType
{
    KillEnemy,
    UseItem,
    GetItem,
    OpenChest,
    WinMission,
    UpgradeGun,
    Campaign,
    WatchAdsGetFreeGold,
    OpenShop,
    UserLevel,
    Headshot,
    InviteFriend,
    PlayCoopWithFriend,
    PlayPvPWithFriend
}
