/*
 * One tutorial page: title and content keys, an optional image, and terms filled into the content.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class TutorialData
{
    [TermsPopup] public string TitleKey;
    [TermsPopup] public string ContentKey;

    public Sprite Image;

    [TermsPopup] public string[] OptionalContentHashesReplacements = new string[0];
}
