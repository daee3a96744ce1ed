/*
 * Serializable popup content: three localization term keys, an illustration sprite and a Nadir
 * City ascension flag.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class EnemyKillPopupData
{
    [TermsPopup] public string HeaderKey;
    [TermsPopup] public string ContentKey;
    [TermsPopup] public string RewardKey;

    public Sprite IllustrationSprite;
    
    public bool CanAscendToNadirCity;
}
