/*
 * Helpers for double cards, each holding one red and one blue ability. They pick the half that
 * matches a mana color, check whether that half can be paid for, and create, replace or upgrade
 * cards in the campaign. Every creation goes through AddNewDoubleCard, which gives the card a
 * fresh Guid, stores it in the campaign's DoubleCardsData and refreshes DoubleCardDatabase so
 * lookups by id find it at once.
 */
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Game.Tactic;
using UnityEngine;

public static class DoubleCardHelper
{
    public static string GetAbility(DoubleCard card, AbilityManaType manaColor)
    {
        // A null card gives an empty id, and any color other than Blue selects the red half.
        if (card == null) return string.Empty;

        var abilityId = card.RedAbilityId;
        if (manaColor == AbilityManaType.Blue)
        {
            abilityId = card.BlueAbilityId;
        }

        return abilityId;
    }

    /// <summary>
    /// Extension on a card id that resolves it through DoubleCardDatabase, so an unknown id also
    /// gives an empty string.
    /// </summary>
    public static string GetAbility(this string card, AbilityManaType stelaColor)
    {
        var doubleCard = DoubleCardDatabase.GetDoubleCard(card);
        return GetAbility(doubleCard, stelaColor);
    }

    public static bool CanUseDoubleCard()
    {
        // With no battle or no selected slab there is nothing to pair the card with, so it counts
        // as unusable.
        if (GameData.Current.BattleData == null) return false;

        BattleData battleData = GameData.Current.BattleData;
        
        if (battleData.SelectedSlab == null) return false;

        var slabAbility = AbilityDatabase.GetAbilityById(battleData.SelectedSlab.SelectedAbility);
        // The color of the ability chosen on the slab decides which half of the selected double
        // card is checked for mana: a blue slab ability checks the card's blue ability.
        var doubleAbility = AbilityDatabase.GetAbilityById(GetAbility(battleData.SelectedDoubleCard, slabAbility.AbilityManaType));
        
        return AbilityHelper.HasEnoughManaToBePlayed(doubleAbility);
    }

    public static bool CanUseDoubleCard(Ability slabAbility)
    {
        // Same check as above, but it uses the given slab ability and expects a battle to be
        // running.
        return AbilityHelper.HasEnoughManaToBePlayed(AbilityDatabase.GetAbilityById(GetAbility(GameData.Current.BattleData.SelectedDoubleCard, slabAbility.AbilityManaType)));
    }

    public static bool CanUseDoubleCard(DoubleCard doubleCard, Ability slabAbility)
    {
        return AbilityHelper.HasEnoughManaToBePlayed(AbilityDatabase.GetAbilityById(GetAbility(doubleCard, slabAbility.AbilityManaType)));
    }
    
    public static DoubleCard EditDoubleCard(DoubleCard baseDoubleCard, string redAbility, string blueAbility)
    {
        // The old card leaves the hero's deck before the replacement is made, and the replacement
        // gets a new id instead of reusing the old one.
        GameData.Current.CampaignData.Hero.DismantleDoubleCardInDeck(baseDoubleCard.Id, true);
        var doubleCard = CreateDoubleCard(redAbility, blueAbility);
        
        DoubleCardDatabase.RefreshDatabase();
        return doubleCard;
    }

    public static DoubleCard CreateDoubleCard(string redAbility, string blueAbility, bool removeAbilities = true)
    {
        var doubleCard = AddNewDoubleCard(redAbility, blueAbility);
        // Storing under the same id again only overwrites the entry that AddNewDoubleCard already
        // made.
        GameData.Current.CampaignData.DoubleCardsData.AddNewDoubleCard(doubleCard);
        GameData.Current.CampaignData.Hero.DoubeCards.Add(doubleCard.Id);
        // By default, building a card takes both of its abilities out of the hero's unlocked list.
        if (removeAbilities)
        {
            GameData.Current.CampaignData.Hero.UnlockedAbilities.Remove(redAbility);
            GameData.Current.CampaignData.Hero.UnlockedAbilities.Remove(blueAbility);
        }
        
        DoubleCardDatabase.RefreshDatabase();
        return doubleCard;
    }

    public static DoubleCard AddNewDoubleCard(string redAbility, string blueAbility)
    {
        // A fresh Guid keeps every id unique, so two cards with the same pair stay separate
        // entries.
        var id = System.Guid.NewGuid().ToString();
        var doubleCard = new DoubleCard() {Id = id, BlueAbilityId = blueAbility, RedAbilityId = redAbility};
        GameData.Current.CampaignData.DoubleCardsData.AddNewDoubleCard(doubleCard);

        DoubleCardDatabase.RefreshDatabase();
        return doubleCard;
    }

    public static void UpgradeDoubleCard(string baseAbility, string newAbility, List<string> doubleCards)
    {

        // Only ids in the given list whose card holds baseAbility on either side are upgraded;
        // unknown ids are ignored.
        var cads = GetDoubleCardWithAbility(baseAbility, doubleCards);

        foreach (var baseCard in cads)
        {
            GameData.Current.CampaignData.Hero.DismantleDoubleCardInDeck(baseCard.Id, false);

            var red = baseCard.RedAbilityId;
            var blue = baseCard.BlueAbilityId;

            // Red is checked first. A card with red A and blue B, upgraded from A to C, becomes
            // red C and blue B; if both halves are A, only red changes.
            if (red == baseAbility)
            {
                red = newAbility;
            }
            else
            {
                blue = newAbility;
            }
            
            // Each upgraded card gets a new id and joins the hero's double card ids, after the old
            // card was dismantled with false.
            var doubleCard = AddNewDoubleCard(red, blue);
            GameData.Current.CampaignData.DoubleCardsData.AddNewDoubleCard(doubleCard);
            GameData.Current.CampaignData.Hero.DoubeCards.Add(doubleCard.Id);
            
            DoubleCardDatabase.RefreshDatabase();
        }
    }

    private static List<DoubleCard> GetDoubleCardWithAbility(string abilityId, List<string> doubleCardsIds)
    {
        var doubleCards = new List<DoubleCard>();
        foreach (var id in doubleCardsIds)
        {
            DoubleCard card = DoubleCardDatabase.GetDoubleCard(id);
            if (card != null)
            {
                if (card.BlueAbilityId == abilityId || card.RedAbilityId == abilityId)
                {
                    doubleCards.Add(card);
                }
            }
        }

        return doubleCards;
    }
    
}
