/*
 * Inspector-created asset that ties a tutorial id to one building and holds the localization keys
 * for the tutorial's two stages, shop first and finish second.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Building construction tutorial data", menuName = "Data/Tutorials/Building construction", order = 1352)]
public class BuildingConstructionTutorialDataHolder : ScriptableObject
{
    public string TutorialId;
    public Buildings.BuildingDataHolder BuildingWithTheTutorial;
    [TermsPopup]
    public string TutorialStage1TranslationKey = "Tutorial/Tutorial_Building_Shop";
    [TermsPopup]
    public string TutorialStage2TranslationKey = "Tutorial/Tutorial_Building_Finish";
}
