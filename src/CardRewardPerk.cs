/*
 * Perk asset that grants a list of card ids; its description fills a localized template with the
 * card count and the first card's name.
 */
using System.Collections.Generic;
using CoreGame.Data.Ability;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Card Reward Perk", menuName = "Perk/Card Reward Perk", order = 1201)]
public class CardRewardPerk : Perk
{
    public List<string> Cards;
    public override PerkType PerkType => PerkType.CardReward;

    public override string Description()
    {
        var fullDescription = ScriptLocalization.UI.UI_SkillDesc_CardAdd;
        // Only the first card is named, and the list must hold at least one entry.
        var cardName = AbilityDatabase.GetCardName(Cards[0]);
        var sb = new System.Text.StringBuilder();
        sb.AppendFormat(fullDescription, Cards.Count, cardName);
        return sb.ToString();
    }
}
