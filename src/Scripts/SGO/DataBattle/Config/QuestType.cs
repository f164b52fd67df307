public enum QuestType
{
    QuestKillEnemy,
    QuestWinMission,
    QuestHeadshot,
    QuestOpenChest,
    QuestUseItem,
    QuestGetItem,
    QuestOpenShop,
    QuestInviteFriend,
    QuestPlayCoopWithFriend,
    QuestPlayPvPWithFriend,
    QuestUpgradeGun,
    QuestUnlockUserLevel,
    QuestCampaign,
    QuestFreeGoldByAD
}
