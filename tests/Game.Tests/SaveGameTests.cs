using Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveGameTests
    {
        [Fact]
        public void SavedProfileLoadsBackAtStart()
        {
            // A running campaign, a defeated enemy and a camera position, all of which must
            // survive the round trip.
            var campaign = new CampaignData { CampaignSeed = 77 };
            campaign.AddObols(12);
            var profile = new PlayerProfileData("Saver");
            profile.SetGameData(new GameData(campaign) { CampaignStarted = true });
            profile.PlayerMetaProgressionData.DefeatedEnemies["imp"] = 3;
            profile.PlayerMetaProgressionData.MainBaseData.MainVirtualCameraPosition = new Vector3(1f, 2f, 3f);
            profile.SaveToFile();

            // The main menu's load: the profile last saved, as noted in the config.
            PlayerProfileData loaded = SaveGamesHelper.LoadDefaultPlayerProfileData();

            // A new instance read back from disk, not the one saved.
            Assert.NotSame(profile, loaded);
            // Loading also makes it the current profile.
            Assert.Same(loaded, PlayerProfileData.Instance);
            Assert.Equal("Saver", loaded.ProfileName);
            Assert.True(loaded.HasCampaignRunning);
            Assert.Equal(77, loaded.GameData.CampaignData.CampaignSeed);
            Assert.Equal(12, loaded.GameData.CampaignData.Obols);
            Assert.Equal(3, loaded.PlayerMetaProgressionData.DefeatedEnemies["imp"]);
            Assert.Equal(new Vector3(1f, 2f, 3f), loaded.PlayerMetaProgressionData.MainBaseData.MainVirtualCameraPosition);
        }

        [Fact]
        public void AnUnreadableProfileLoadsAsNothingAsAnUnknownNameDoes()
        {
            string path = ApplicationPlatform.GetSaveFilePath("Torn");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // Not a readable save, under the name "Torn".
            System.IO.File.WriteAllText(path, "torn");

            // Loads as null rather than throwing.
            Assert.Null(SaveGamesHelper.LoadPlayerProfileData("Torn"));
        }

        [Fact]
        public void SecondProfileOfATakenNameGetsItsOwnNumberedFile()
        {
            var first = new PlayerProfileData("Twin");
            first.PlayerMetaProgressionData.Score = 1;
            first.SaveToFile();
            var second = new PlayerProfileData("Twin");
            second.PlayerMetaProgressionData.Score = 2;
            second.SaveToFile();
            // Saving again reuses the numbered file rather than taking another number.
            second.SaveToFile();

            // "Twin" is taken, so the second profile's file is "Twin1".
            Assert.Equal("Twin1", second.SaveGameData.SaveFileFirstName);
            // The first profile's file is left as it was.
            Assert.Equal(1, SaveGamesHelper.LoadPlayerProfileData("Twin").PlayerMetaProgressionData.Score);
            Assert.Equal(2, SaveGamesHelper.LoadPlayerProfileData("Twin1").PlayerMetaProgressionData.Score);
        }
    }
}
