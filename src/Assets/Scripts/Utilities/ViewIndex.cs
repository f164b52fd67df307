public enum ViewIndex
{
    HomeView,
    LoadingView,
    EmptyView,
    BootView,
    OfflineView,
    CoopView,
    PvpView,
    QuestView,
    ShopView,
    WeaponView,
    GachaView,
    AchievementView
}
