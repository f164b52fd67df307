using UnityEngine;

/// <summary>The view of the home's and bottom bar's Achievement buttons: QuestView's achievement tab on its own.</summary>
public class AchievementView : QuestView
{
    public override void Setup(ViewParam param)
    {
        SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(false);
        OnClickSelectAchievementTab();
        CheckStatusOfQuestView();
    }
}
