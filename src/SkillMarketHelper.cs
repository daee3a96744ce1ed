/*
 * Buys an ability for a hero with obols, priced by hero level, and grants the shop-purchase
 * achievement on success.
 */
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;

public static class SkillMarketHelper
{
	public static bool BuySkill(Hero hero, Ability ability, int levelRequired)
	{
		int skillCostForLevel = GetSkillCostForLevel(levelRequired);
		// A negative cost means no price exists for that level; the purchase fails before any
		// obols are spent or the ability is unlocked.
		if (skillCostForLevel < 0)
		{
			Debug.LogError($"Trying to buy ability {ability.Id} but no cost definition was found for hero level {levelRequired}");
			return false;
		}
		GameData.Current.CampaignData.AddObols(-skillCostForLevel);
		hero.AddUnlockedAbility(ability, addToEquipped: true);
		HandleShopCardBoughtAchievements();
		return true;
	}

	public static int GetSkillCostForLevel(int level)
	{
		return -1;
	}

	private static void HandleShopCardBoughtAchievements()
	{
		AchievementsHelper.GiveAchievement(AchievementType.ACH_CARD_OBTAIN_SHOP_ANY);
	}
}
