/*
 * Writes and reads player profile saves through ApplicationPlatform and records the base file name
 * of the last one written in GameConfig.ConfigData. Loading the default profile has three steps:
 * it tries the last-used name, then every save file from newest to oldest by modification time,
 * and finally creates and writes a new empty-named profile. The first two steps accept a file only
 * if IsCorrectPlayerProfileData passes. Whatever profile results is published as
 * PlayerProfileData.Instance. The delete helpers check that a file exists before deleting it.
 */
using System;
using System.Collections;
using System.IO;
using Extensions;
using UnityEngine;

namespace Tools
{
    public static class SaveGamesHelper
    {
        /// <summary>
        /// Orders paths newest first by comparing y against x. For example, if x has 200 ticks and
        /// y has 100, 100.CompareTo(200) returns -1, so x sorts before y.
        /// </summary>
        private class ProfileSaveFilesDateComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                string xPath = x as string;
                string yPath = y as string;

                long xFileTicks = ApplicationPlatform.GetFileLastModifiedTime(xPath).Ticks;
                long yFileTicks = ApplicationPlatform.GetFileLastModifiedTime(yPath).Ticks;

                return yFileTicks.CompareTo(xFileTicks);
            }
        }

        public static GameVersionSettings GameVersionSettings => GameSettings.VersionSettings;

        /// <summary>
        /// On the first save this creates SaveGameData, naming it from the profile name, and stores
        /// it on the profile so that later saves reuse the same file name. The time and version
        /// fields are set before SaveToFile so that they are written into the file.
        /// </summary>
        public static void SavePlayerProfileData(PlayerProfileData playerProfileData)
        {
            //get or create a SaveGameData
            SaveGameData saveGameData = playerProfileData.SaveGameData;
            if (saveGameData == null)
            {
                saveGameData = new SaveGameData(ApplicationPlatform.CreateSaveFileFirstName(playerProfileData.ProfileName));
                playerProfileData.SaveGameData = saveGameData;
            }

            //fill datetime
            saveGameData.SaveDateTime = DateTime.Now;

            //fill path
            string profileSaveFilePath = ApplicationPlatform.GetSaveFilePath(saveGameData.SaveFileFirstName);

            //fill game version
            playerProfileData.SaveGameData.GameVersion = GameSettings.VersionSettings.GameVersion;

            //fill game date version
            playerProfileData.SaveGameData.GameDateVersion = GameSettings.VersionSettings.GameDateVersion;

            //fill save file content with player profile data
            ApplicationPlatform.SaveToFile(profileSaveFilePath, playerProfileData);

            //update player data file to note the last used profile save file
            GameConfig.ConfigData.Instance.LastUsedPlayerProfileFileFirstName = playerProfileData.SaveGameData.SaveFileFirstName;
            // The config is updated only after the profile file is written, so it names the file
            // just saved.
            GameConfig.ConfigData.Instance.SaveToFile();

            if (NadirDebugSettings.SaveSystemDebug)
            {
                Debug.Log("Saved file: " + playerProfileData.SaveGameData.SaveFileFirstName.WrapInDebugColorTag(Color.green)
                    + ", saved on: " + TextToolbox.GetColorOpeningDebugTag(Color.yellow) + playerProfileData.SaveGameData.SaveDateTime.ToShortDateString() + " - " + playerProfileData.SaveGameData.SaveDateTime.ToLongTimeString() + TextToolbox.ColorClosingDebugTag
                    + ", game version: " + playerProfileData.SaveGameData.GameVersion.WrapInDebugColorTag(Color.cyan));
            }
        }

        public static PlayerProfileData LoadDefaultPlayerProfileData()
        {
            PlayerProfileData playerProfileData = null;
            string[] profileSaveFilesPaths = ApplicationPlatform.GetAllSaveFilesPaths();

            // firstly, try and load the last used profile file
            if (!string.IsNullOrEmpty(GameConfig.ConfigData.Instance.LastUsedPlayerProfileFileFirstName))
            {
                foreach (string profileFilePath in profileSaveFilesPaths)
                {
                    string profileFileFirstName = Path.GetFileNameWithoutExtension(profileFilePath);
                    if (GameConfig.ConfigData.Instance.LastUsedPlayerProfileFileFirstName.Equals(profileFileFirstName))
                    {
                        playerProfileData = ApplicationPlatform.LoadFromFile<PlayerProfileData>(profileFilePath);
                        if (IsCorrectPlayerProfileData(playerProfileData))
                        {
                            // The stored name is replaced by the real base name of the path, so
                            // the next save goes back to the file that was loaded.
                            playerProfileData.SaveGameData.SaveFileFirstName = profileFileFirstName;
                            break;
                        }
                        else playerProfileData = null;
                    }
                }
            }

            //if not found, load the most recent profile save file instead
            if (playerProfileData == null)
            {
                if (NadirDebugSettings.SaveSystemDebug)
                {
                    Debug.Log("Couldn't load last used profile: " + GameConfig.ConfigData.Instance.LastUsedPlayerProfileFileFirstName.WrapInDebugColorTag(Color.red) + ", commencing check for recently modified ones.");
                }
                
                // Sorts the array in place, newest first, so the loop below keeps the newest file
                // that passes the compatibility check. Older incompatible files are never reached
                // once one passes.
                Array.Sort(profileSaveFilesPaths, new ProfileSaveFilesDateComparer());

                foreach (string profileFilePath in profileSaveFilesPaths)
                {
                    playerProfileData = ApplicationPlatform.LoadFromFile<PlayerProfileData>(profileFilePath);
                    if (IsCorrectPlayerProfileData(playerProfileData))
                    {
                        string profileFileFirstName = Path.GetFileNameWithoutExtension(profileFilePath);
                        playerProfileData.SaveGameData.SaveFileFirstName = profileFileFirstName;

                        if (NadirDebugSettings.SaveSystemDebug)
                        {
                            Debug.Log("Found save file path: " + profileFilePath.WrapInDebugColorTag(Color.blue) 
                                + ", saved on: " + TextToolbox.GetColorOpeningDebugTag(Color.yellow) + playerProfileData.SaveGameData.SaveDateTime.ToShortDateString() + " - " + playerProfileData.SaveGameData.SaveDateTime.ToLongTimeString() + TextToolbox.ColorClosingDebugTag
                                + ", game version: " + playerProfileData.SaveGameData.GameVersion.WrapInDebugColorTag(Color.yellow));
                        }
                        break;
                    }
                    else playerProfileData = null;
                }
            }

            //if there is no profile save file found, simply create a new one
            if (playerProfileData == null)
            {
                // This path runs when no file exists or none is compatible. The new profile is
                // written at once, so the next load finds it.
                playerProfileData = new PlayerProfileData("");
                
                if (NadirDebugSettings.SaveSystemDebug)
                {
                    Debug.Log("Couldn't find any working profile save file, creating a new one for the profile name: " + playerProfileData.ProfileName.WrapInDebugColorTag(Color.green));
                }
                
                playerProfileData.SaveToFile();
            }

            // Reached on all three paths, so Instance is always set to the returned profile.
            PlayerProfileData.Instance = playerProfileData;
            
            if (NadirDebugSettings.SaveSystemDebug)
            {
                Debug.Log("Loaded save file: " + playerProfileData.SaveGameData.SaveFileFirstName.WrapInDebugColorTag(Color.green)
                    + ", saved on: " + TextToolbox.GetColorOpeningDebugTag(Color.yellow) + playerProfileData.SaveGameData.SaveDateTime.ToShortDateString() + " - " + playerProfileData.SaveGameData.SaveDateTime.ToLongTimeString() + TextToolbox.ColorClosingDebugTag
                    + ", game version: " + playerProfileData.SaveGameData.GameVersion.WrapInDebugColorTag(Color.cyan));
            }

            return playerProfileData;
        }

        /// <summary>
        /// Returns null when the name is empty, no file matches or the file cannot be read. No
        /// compatibility check is done here, unlike LoadDefaultPlayerProfileData.
        /// </summary>
        public static PlayerProfileData LoadPlayerProfileData(string targetProfileFileFirstName)
        {
            PlayerProfileData playerProfileData = null;

            if (!string.IsNullOrEmpty(targetProfileFileFirstName))
            {
                string[] profileSaveFilesPaths = ApplicationPlatform.GetAllSaveFilesPaths();
                // The loop does not stop at a match. If more than one path has this base name, the
                // result comes from the last one, including null if that read fails.
                foreach (string profileFilePath in profileSaveFilesPaths)
                {
                    string profileFileFirstName = Path.GetFileNameWithoutExtension(profileFilePath);
                    if (targetProfileFileFirstName.Equals(profileFileFirstName))
                    {
                        playerProfileData = ApplicationPlatform.LoadFromFile<PlayerProfileData>(profileFilePath);
                        if (playerProfileData != null)
                        {
                            playerProfileData.SaveGameData.SaveFileFirstName = profileFileFirstName;
                        }
                    }
                }
            }

            return playerProfileData;
        }

        /// <summary>
        /// The path is resolved from the name first, but the existence check is made by name. A
        /// missing file is ignored.
        /// </summary>
        public static void DeleteSaveFile(string fileFirstName)
        {
            string filePath = ApplicationPlatform.GetSaveFilePath(fileFirstName);
            if (!ApplicationPlatform.SaveFileExists(fileFirstName)) return;

            ApplicationPlatform.DeleteFile(filePath);
        }

        public static void DeleteFileAtPath(string filePath)
        {
            if (!ApplicationPlatform.FileExists(filePath)) return;

            ApplicationPlatform.DeleteFile(filePath);
        }

        /// <summary>
        /// Clears both save files and log files, each through DeleteFileAtPath so that a file
        /// already gone is skipped.
        /// </summary>
        public static void DeleteSaveFiles()
        {
            string[] profileSaveFilesPaths = ApplicationPlatform.GetAllSaveFilesPaths();
            foreach (var profileFilePath in profileSaveFilesPaths)
            {
                DeleteFileAtPath(profileFilePath);
            }

            string[] logFilesPaths = ApplicationPlatform.GetAllLogFilesPaths();
            foreach (var logFilePath in logFilesPaths)
            {
                DeleteFileAtPath(logFilePath);
            }
        }

        /// <summary>
        /// A file is rejected if it was saved at an older changeset than the last compatible one.
        /// For example, with LastCompatibleChangeset 500, a save at changeset 480 fails and one at
        /// 500 passes.
        /// </summary>
        public static bool IsCorrectPlayerProfileData(PlayerProfileData playerProfileData)
        {
            return playerProfileData != null
                   && playerProfileData.SaveGameData.GameChangesetNumber >= GameVersionSettings.LastCompatibleChangeset;
        }
    }
}
