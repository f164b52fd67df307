public enum TutorialType
{
    TutorialStepButton,
    TutorialStepIngame,
    TutorialStepMissionSelect,
    TutorialStepFinish
}
