/*
 * Grants achievements in response to two campaign events. Adding any damned to the hero grants one
 * fixed achievement, whatever the id. Unlocking an ability card grants a second achievement if
 * that card is Rare or Legendary. Initialize must run with the campaign data before anything can
 * be granted, and each call adds one more pair of handlers.
 */
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using JetBrains.Annotations;

namespace Achievements
{
    public class AchievementsMonitor
    {
        public void Initialize([NotNull] CampaignData campaignData)
        {
            campaignData.OnHeroDamnedAdded += CampaignDataOnHeroDamnedAdded;
            campaignData.OnHeroAbilityUnlocked += CampaignDataOnHeroAbilityUnlocked;
        }

        private void CampaignDataOnHeroDamnedAdded(string damnedId)
        {
            AchievementsHelper.GiveAchievement(Achievements.AchievementType.ACH_SOULR_REWARD);
        }
        
        private void CampaignDataOnHeroAbilityUnlocked(string cardId)
        {
            HandleRareCardObtainedAchievements(cardId);
        }

        private static void HandleRareCardObtainedAchievements(string cardId)
        {
            CoreGame.Data.Ability.Ability ability = AbilityHelper.GetAbilityById(cardId);

            // Ids that the ability lookup cannot resolve grant nothing.
            if (ability == null)
                return;

            if (ability.RarityLevel == AbilityRarityLevel.Rare || ability.RarityLevel == AbilityRarityLevel.Legendary)
            {
                AchievementsHelper.GiveAchievement(Achievements.AchievementType.ACH_CARD_OBTAIN_RARE_ANY);
            }
        }
    }
}
