/*
 * Holds the first-run and later-run introductions, plus format strings from which an act
 * introduction is built at runtime using the act index and the current campaign's primary sin.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Introduction settings", menuName = "Settings/Introduction", order = 1240)]
public class IntroductionsSettings : ScriptableObject
{
    public IntroductionDataHolder FirstRunIntroduction;
    public IntroductionDataHolder AnotherRunIntroduction;

    [Space] public string ActIntroductionTitle = "UI/UI_act_number_{0}";

    /// <summary>
    /// Unlike Part3, this, Part2 and the title contain a {0} placeholder and only become term keys
    /// after string.Format fills it.
    /// </summary>
    public string ActIntroductionPart1 = "Lore/Lore_Sin_Name_{0}";
    public string ActIntroductionPart2 = "Lore/Lore_Sin_Description_{0}";
    [TermsPopup] public string ActIntroductionPart3 = "UI/UI_act_callToAction";

    public IntroductionDataHolder GetActIntroductionData(int actIndex)
    {
        IntroductionDataHolder introductionDataHolder = new IntroductionDataHolder();
        // Reads the sin from the current game's campaign map data, so this may only be called
        // while a campaign's data is loaded.
        SinType sin = GameData.Current.CampaignData.CampaignMapData.PrimarySinType;
        introductionDataHolder.MainText = string.Format(ActIntroductionTitle, actIndex);
        // Formatting an enum inserts its name: with sin Wrath this yields
        // Lore/Lore_Sin_Name_Wrath, and actIndex 2 gives the title UI/UI_act_number_2.
        introductionDataHolder.Part1Text = string.Format(ActIntroductionPart1, sin);
        introductionDataHolder.Part2Text = string.Format(ActIntroductionPart2, sin);
        introductionDataHolder.Part3Text = ActIntroductionPart3;

        return introductionDataHolder;
    }
}
