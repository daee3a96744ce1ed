/*
 * Checks that achievements reach Steam's user stats: a rare card unlocked in a campaign grants the
 * rare-card achievement, and the console's giveachi and clearachi commands grant every achievement
 * and revoke one or all of them. Each check reads the state back by the enum member's name, so
 * those names must match the names Steam knows.
 */
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class AchievementsTests
    {
        /// <summary>
        /// The call's return value is ignored; only the out flag is reported.
        /// </summary>
        private static bool IsUnlocked(AchievementType type)
        {
            SteamUserStats.GetAchievement(type.ToString(), out bool achieved);
            return achieved;
        }

        [Fact]
        public void RareCardUnlockedInCampaignGivesAchievement()
        {
            // Starts from no achievements, so an unlock left by an earlier test cannot satisfy the
            // later assertions.
            AchievementsHelper.ClearAllAchievements();
            AbilityDatabase.AddNewAbility(new Ability { Id = "test_common", RarityLevel = AbilityRarityLevel.Common });
            AbilityDatabase.AddNewAbility(new Ability { Id = "test_rare", RarityLevel = AbilityRarityLevel.Rare });
            var campaign = new CampaignData();
            campaign.Hero = new Hero();
            // The campaign is set on a profile before any card is unlocked.
            new PlayerProfileData("Achiever").SetGameData(new GameData(campaign));

            campaign.Hero.AddUnlockedAbility("test_common");
            // A common card must leave the rare-card achievement locked.
            Assert.False(IsUnlocked(AchievementType.ACH_CARD_OBTAIN_RARE_ANY));

            campaign.Hero.AddUnlockedAbility("test_rare");
            Assert.True(IsUnlocked(AchievementType.ACH_CARD_OBTAIN_RARE_ANY));
        }

        [Fact]
        public void ConsoleClearsGivenAchievements()
        {
            // The scene is loaded and the loop stepped once before the console is built.
            EngineLoop.Reset();
            SceneManager.LoadScene("MainBase");
            EngineLoop.Step();
            var console = new ConsoleController();
            console.ForwardCommand("giveachi ALL");
            Assert.True(IsUnlocked(AchievementType.ACH_BOSS_BELZEBUB));

            // clearachi also takes the enum's integer value and clears only that one achievement,
            // so Cerberus stays unlocked.
            console.ForwardCommand("clearachi " + (int)AchievementType.ACH_ENEMY_ANY);
            Assert.False(IsUnlocked(AchievementType.ACH_ENEMY_ANY));
            Assert.True(IsUnlocked(AchievementType.ACH_ENEMY_CERBERUS));

            // Lower-case "all" is accepted here, while giveachi was given "ALL".
            string answer = console.ForwardCommand("clearachi all");

            Assert.Equal("Sent request to Steam to revoke ALL achievements", answer);
            Assert.False(IsUnlocked(AchievementType.ACH_ENEMY_CERBERUS));
            Assert.False(IsUnlocked(AchievementType.ACH_BOSS_BELZEBUB));
        }
    }
}
