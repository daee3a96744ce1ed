/*
 * Static helpers over perks. They look up cost and description by id, check an id against the
 * skill web's start and prologue lists, and pull card rewards or an upgrade-card perk out of a
 * hero's PerkData.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using I2.Loc;

public static class CharacterPerksHelper
{
    public static SkillWebSettings SkillWebSettings => GameSettings.SkillWebSettings;

    public static Hero Hero => GameData.Current.CampaignData.Hero;
    
    public static bool HasHeroAnyAcquiredPerks(Hero hero) => hero.Perks.Any(perk => perk.IsActivated);
    
    /// <summary>
    /// An id with no matching holder costs 0 instead of failing.
    /// </summary>
    public static int GetPerkCost(string id)
    {
        var remodelingSkillData = PerksDatabase.GetPerkById(id);
        if (remodelingSkillData == null)
        {
            return 0;
        }
        
        return remodelingSkillData.SoulshardCost;
    }
    
    /// <summary>
    /// Writes each perk's description on its own line, in the order of the holder's Perks list.
    /// </summary>
    public static string GetDescription(string id)
    {
        var sb = new System.Text.StringBuilder();
        var perksDataHolder = PerksDatabase.GetPerkById(id);
        foreach (var perk in perksDataHolder.Perks)
        {
            sb.Append(perk.Description()).AppendLine();
        }
        return sb.ToString();
    }

    public static bool IsPerkDataHolderIdAvailableAtStart(string perkDataHolderId) => SkillWebSettings.PerksAvailableAtStart.Contains(perkDataHolderId);
    
    /// <summary>
    /// A perk counts as available in the prologue unless it is on the unavailable list, so ids on
    /// neither list pass.
    /// </summary>
    public static bool IsPerkDataHolderIdAvailableInPrologue(string perkDataHolderId) => SkillWebSettings.PerksUnavailableInPrologue.Contains(perkDataHolderId) == false;
    
    /// <summary>
    /// Joins the Cards of every CardRewardPerk in the holder, in order, and keeps duplicates.
    /// </summary>
    public static List<string> GetPerkRewardAbility(PerkData perkData)
    {
        var cards = new List<string>();
        foreach (var perk in perkData.DataHolder.Perks)
        {
            if (perk is CardRewardPerk perkReward)
            {
                cards.AddRange(perkReward.Cards);
            }
        }
        return cards;
    }
    
    /// <summary>
    /// Returns only the first UpgradeCardsPerk, or null if the holder has none.
    /// </summary>
    public static UpgradeCardsPerk GetPerkUpgradeCard(PerkData perkData)
    {
        foreach (var perk in perkData.DataHolder.Perks)
        {
            if (perk is UpgradeCardsPerk upgradeCardsPerk)
            {
                return upgradeCardsPerk;
            }
        }
        return null;
    }
}
