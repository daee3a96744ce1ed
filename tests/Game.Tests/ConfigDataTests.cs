/*
 * Round-trips a config through the config file and checks that a missing file yields defaults and
 * writes a new file.
 */
using System.IO;
using GameConfig;
using Xunit;

namespace Game.Tests
{
    public class ConfigDataTests
    {
        [Fact]
        public void SavedConfigLoadsBackEqual()
        {
            var config = new ConfigData
            {
                MasterVolume = 0.25f,
                MusicVolume = 0.5f,
                CurrentLanguage = "English",
                LastSaveFile = "slot1",
                AutosaveSlotsStrategy = 5,
                ScreenResolutionWidth = 1280.9f
            };
            // The unlock code must survive the save, read back through HasUnlockCode.
            config.UnlockCode("CODE");

            ConfigDataFilesManager.SaveConfigFile(config);
            ConfigData loaded = ConfigDataFilesManager.LoadConfigFile();

            Assert.NotSame(config, loaded);
            Assert.Equal(0.25f, loaded.MasterVolume);
            // Music volume is read back through MusicVolumeRaw.
            Assert.Equal(0.5f, loaded.MusicVolumeRaw);
            Assert.Equal("English", loaded.CurrentLanguage);
            Assert.Equal("slot1", loaded.LastSaveFile);
            Assert.Equal(5, loaded.AutosaveSlotsStrategy);
            // Width 1280.9 comes back as 1280, so the fraction is dropped on save or load.
            Assert.Equal(1280f, loaded.ScreenResolutionWidth);
            Assert.True(loaded.HasUnlockCode("CODE"));
        }

        [Fact]
        public void MissingConfigGivesDefaultsAndWritesFile()
        {
            // Deleting the file forces the load down its default path.
            File.Delete(GameFilesPaths.ConfigFilePath);

            ConfigData loaded = ConfigDataFilesManager.LoadConfigFile();

            Assert.Equal(1f, loaded.MasterVolume);
            Assert.Equal(3, loaded.AutosaveSlotsStrategy);
            Assert.Null(loaded.LastSaveFile);
            // Loading with no file also writes one.
            Assert.True(File.Exists(GameFilesPaths.ConfigFilePath));
        }
    }
}
