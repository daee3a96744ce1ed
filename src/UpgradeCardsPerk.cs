/*
 * Perk asset naming a base card and the card that replaces it. Its description fills a localized
 * format with both cards' display names.
 */
using I2.Loc;
using System.Text;
using UnityEngine;

/// <summary>
/// Upgrade a card for one other cards
/// </summary>
[CreateAssetMenu(fileName = "Upgrade Card Perk", menuName = "Perk/Upgrade Card Perk", order = 1201)]
public class UpgradeCardsPerk : Perk
{
    public string BaseCardId;
    public string CardToUpgrade;

    public override PerkType PerkType => global::PerkType.CardUpgrade;

    /// <summary>
    /// Placeholder {0} receives the base card's name and {1} the upgraded card's name.
    /// </summary>
    public override string Description()
    {
        var builder = new StringBuilder();

        string cardName = CoreGame.Data.Ability.AbilityDatabase.GetCardName(BaseCardId);
        string upgradedCardName = CoreGame.Data.Ability.AbilityDatabase.GetCardName(CardToUpgrade);

        string format = LocalizationManager.GetTranslation("UI/UI_SkillDesc_CardUpgrade");
        return builder.AppendFormat(format, cardName, upgradedCardName).ToString();
    }
}
