/*
 * Introduction screen text as four localization term keys, a main text and three parts, either
 * authored as assets or built at runtime by IntroductionsSettings.GetActIntroductionData.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Introduction data", menuName = "Settings/Introduction data", order = 1215)]
public class IntroductionDataHolder : ScriptableObject
{
    [TermsPopup] public string MainText;
    [TermsPopup] public string Part1Text;
    [TermsPopup] public string Part2Text;
    [TermsPopup] public string Part3Text;
}
