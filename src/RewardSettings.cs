/*
 * Reward tuning asset: card rarity chances per battle type, a base card chance and a modifier tied
 * to the last chosen card type, plus the maximum damned value for rewards, the damned allowed as
 * rewards, and localization keys for a damned reward result or for when none can be given.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "RewardSettings", menuName = "Settings/Reward Settings", order = 1270)]
public class RewardSettings : ScriptableObject
{
    public BattleReward TutorialBattle;
    public BattleReward CommonBattle;
    public BattleReward EliteBattle;
    public BattleReward BossFight;
    public int          ChanceModifierByLastChoosenCardType;
    public int BaseCardChance;

    [Header("Damned rewards")]
    public int                                          MaxAllowedDamnedValueForReward      = 6;
    public Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[] DamnedAllowedAsRewards               = new Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[0];
    [TermsPopup] public string                              DamnedRewardedHeaderKey             = "UI/UI_DamnedReward_ResultHeader";
    [TermsPopup] public string                              DamnedRewardedDescriptionKey        = "UI/UI_DamnedForge_ResultDescription";
    [TermsPopup] public string                              NoDamnedForRewardHeaderKey          = "UI/UI_DamnedReward_NoDamnedToRewardHeader";
    [TermsPopup] public string                              NoDamnedForRewardDescriptionKey     = "UI/UI_DamnedReward_NoDamnedToRewardDescription";
}
