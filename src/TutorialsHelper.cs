/// <summary>
/// Static shortcuts from settings and the current player profile to the tutorial data. Each
/// property reads through PlayerProfileData.Instance on every access, and both methods forward to
/// TutorialsData.
/// </summary>
public static class TutorialsHelper
{
    public static TutorialsSettings TutorialsSettings => GameSettings.TutorialsSettings;
    public static PlayerMetaProgressionData PlayerMetaProgressionData => PlayerProfileData.Instance.PlayerMetaProgressionData;
    public static TutorialsData TutorialsData => PlayerMetaProgressionData.TutorialsData;

    public static bool HasTutorialBeenSeen(string tutorialId)
    {
        return TutorialsData.HasTutorialBeenSeen(tutorialId);
    }

    public static void MarkTutorialAsSeen(string tutorialId)
    {
        TutorialsData.MarkTutorialAsSeen(tutorialId);
    }
}
