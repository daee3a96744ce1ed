/*
 * Implements the PC side of ApplicationPlatform on the local file system. Saves and logs sit in
 * GameFilesPaths.SaveFolderPath as .profile and .log files. Paths are built by plain string
 * concatenation, so that folder path must end with a directory separator. Missing files give null
 * rather than an exception. New save names are made unique with a numeric suffix. The player name
 * comes from Steam when it is available, and from the OS user otherwise.
 */
using System;
using System.IO;
using Extensions;
using Steamworks;
using UnityEngine;

namespace Tools
{
    public class ApplicationPlatformPc : ApplicationPlatform
    {
        protected override void SaveToFile(string filePath, byte[] data)
        {
            // Creating the directory first lets a save go into a folder that does not exist yet;
            // Create does nothing when it already exists.
            new DirectoryInfo(Path.GetDirectoryName(filePath)).Create();
            File.WriteAllBytes(filePath, data);
        }

        protected override byte[] LoadFromFile(string filePath)
        {
            if (!new FileInfo(filePath).Exists) {
                return null;
            }
            return File.ReadAllBytes(filePath);
        }

        protected override string InternalReadTextFromFile(string filePath)
        {
            if (File.Exists(filePath)) {
                return File.ReadAllText(filePath);
            }
            return null;
        }

        protected override void InternalWriteTextToFile(string filePath, string text)
        {
            File.WriteAllText(filePath, text);
        }

        protected override void InternalDeleteFile(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            try {
                // FileInfo.Delete does not throw for a missing file, and any other failure is only
                // logged, so callers never see a delete error.
                fileInfo.Delete();
            }
            catch (Exception arg) {
                Debug.Log($"Trying to delete save file: {filePath.WrapInDebugColorTag(Color.yellow)}, exception: {arg}");
            }
        }

        protected override float InternalGetUiScaleFactor()
        {
            return GameSettings.UiSettings.PCUITextScaling;
        }

        protected override bool InternalFileExists(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) {
                return false;
            } 
            return new FileInfo(filePath).Exists;
        }

        protected override bool InternalSaveFileExists(string fileFirstName)
        {
            return FileExists(GetSaveFilePath(fileFirstName));
        }

        protected override string InternalCreateSaveFileFirstName(string fileFirstName)
        {
            // Each character that is invalid in a file name becomes an underscore before the
            // uniqueness check.
            foreach (char oldChar in Path.GetInvalidFileNameChars()) {
                fileFirstName = fileFirstName.Replace(oldChar, '_');
            }
            
            // Only the name updated through ref is used; the path CreateSaveFilePath returns is
            // discarded.
            CreateSaveFilePath(ref fileFirstName);
            return fileFirstName;
        }

        protected override string[] InternalGetAllSaveFilesPaths()
        {
            // The folder is created first so Directory.GetFiles does not throw on a fresh install.
            new DirectoryInfo(GameFilesPaths.SaveFolderPath).Create();
            return Directory.GetFiles(GameFilesPaths.SaveFolderPath, "*.profile");
        }

        protected override string[] InternalGetAllLogFilesPaths()
        {
            new DirectoryInfo(GameFilesPaths.SaveFolderPath).Create();
            return Directory.GetFiles(GameFilesPaths.SaveFolderPath, "*.log");
        }

        protected override string InternalGetSaveFilePath(string fileFirstName)
        {
            return GameFilesPaths.SaveFolderPath + fileFirstName + ".profile";
        }

        protected override string InternalGetLogFilePath(string fileFirstName)
        {
            return GameFilesPaths.SaveFolderPath + fileFirstName + ".log";
        }

        protected override DateTime InternalGetFileLastModifiedTime(string filePath)
        {
            return File.GetLastWriteTimeUtc(filePath);
        }

        protected override string InternalGetPlayerName()
        {
            string name = string.Empty;
            if (SteamManager.Initialized)
            {
                // Steam is queried only after SteamManager reports that it is initialized; an
                // empty persona name falls back to Environment.UserName.
                name = SteamFriends.GetPersonaName();
            }
            if (string.IsNullOrEmpty(name))
            {
                name = Environment.UserName;
            }
            return name;
        }

        private string CreateSaveFilePath(ref string fileFirstName)
        {
            bool doesFileExist = SaveFileExists(fileFirstName);
            if (!doesFileExist) {
                return GameFilesPaths.SaveFolderPath + fileFirstName + ".profile";
            }

            string result = "";
            int number = 1;

            // Suffixes are always added to the original name, not stacked. If "Hero" and "Hero1"
            // exist, it tries "Hero1", then "Hero2", and returns "Hero2".
            while (doesFileExist) {
                result = $"{fileFirstName}{number}";
                doesFileExist = SaveFileExists(result);
                number++;
            }

            fileFirstName = result;
            return GameFilesPaths.SaveFolderPath + result + ".profile";
        }
    }
}
