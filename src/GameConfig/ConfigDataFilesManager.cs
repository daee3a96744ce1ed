/*
 * Reads the settings from the fixed config path. When nothing usable comes back, it builds a
 * default ConfigData and writes it out, so the next load finds a file.
 */
using Tools;
using UnityEngine;

namespace GameConfig
{
    public static class ConfigDataFilesManager
    {
        public static ConfigData LoadConfigFile()
        {
            ConfigData dataLoaded = null;
            if (ApplicationPlatform.FileExists(GameFilesPaths.ConfigFilePath))
            {
                dataLoaded = ApplicationPlatform.LoadFromFile<ConfigData>(GameFilesPaths.ConfigFilePath);
                if (dataLoaded != null) dataLoaded.AssertData();
            }

            // This branch is taken both when no file exists and when loading returns null, so a
            // missing file and an unreadable one get the same defaults.
            if (dataLoaded == null)
            {
                Debug.LogWarning("No config data loaded, using default!");
                dataLoaded = new ConfigData();
                dataLoaded.AssertData();
                dataLoaded.SaveToFile();
            }


            return dataLoaded;
        }

        public static void SaveConfigFile(ConfigData configData)
        {
            ApplicationPlatform.SaveToFile(GameFilesPaths.ConfigFilePath, configData);
        }
    }
}
