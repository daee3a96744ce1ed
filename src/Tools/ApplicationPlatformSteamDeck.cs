/*
 * Provides the Steam Deck build's file and identity services for the ApplicationPlatform base,
 * using System.IO directly on the local file system. Save profiles and logs are stored as
 * ".profile" and ".log" files in GameFilesPaths.SaveFolderPath. Their paths are built by plain
 * string concatenation, so that folder path must end with a directory separator. A new save name
 * has its invalid characters replaced, then gets an increasing number appended until no existing
 * profile matches.
 */
using System;
using System.IO;
using Extensions;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Tools
{
    public class ApplicationPlatformSteamDeck : ApplicationPlatform
    {
        #region Save File

        protected override void SaveToFile(string filePath, byte[] data)
        {
            // The parent directory is created first because WriteAllBytes throws when the folder
            // is missing; Create does nothing if the folder already exists.
            var fileInfo = new DirectoryInfo(Path.GetDirectoryName(filePath));
            fileInfo.Create();
            File.WriteAllBytes(filePath, data);
        }

        protected override byte[] LoadFromFile(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            // A missing file yields null instead of an exception, so callers must check for null.
            if (fileInfo.Exists == false)
                return null;
            return File.ReadAllBytes(filePath);
        }

        protected override string InternalReadTextFromFile(string filePath)
        {
            if (File.Exists(filePath))
                return File.ReadAllText(filePath);
            return null;
        }

        protected override void InternalWriteTextToFile(string filePath, string text)
        {
            File.WriteAllText(filePath, text);
        }

        protected override void InternalDeleteFile(string filePath)
        {
            FileInfo saveFileInfo = new FileInfo(filePath);
            // Delete does not throw for a file that is absent; other failures, such as denied
            // access, are only logged so that deletion never propagates an exception.
            try
            {
                saveFileInfo.Delete();
            }
            catch (Exception e)
            {
                Debug.Log($"Trying to delete save file: {filePath.WrapInDebugColorTag(Color.yellow)}, exception: {e}");
            }
        }

        protected override bool InternalFileExists(string filePath)
        {
            // The FileInfo constructor throws on an empty string, so null and empty paths are
            // reported as not existing.
            if (String.IsNullOrEmpty(filePath))
                return false;
            
            var fileInfo = new FileInfo(filePath);
            return fileInfo.Exists;
        }

        protected override bool InternalSaveFileExists(string fileFirstName)
        {
            return FileExists(GetSaveFilePath(fileFirstName));
        }

        protected override string InternalCreateSaveFileFirstName(string fileFirstName)
        {
            // Each character the OS forbids in a file name becomes '_'. CreateSaveFilePath may
            // then rewrite the name through ref to avoid a clash, and its returned path is ignored
            // here.
            char[] invalids = Path.GetInvalidFileNameChars();
            foreach (char invalid in invalids)
            {
                fileFirstName = fileFirstName.Replace(invalid, '_');
            }

            CreateSaveFilePath(ref fileFirstName);
            return fileFirstName;
        }

        protected override string[] InternalGetAllSaveFilesPaths()
        {
            var fileInfo = new DirectoryInfo(GameFilesPaths.SaveFolderPath);
            fileInfo.Create();
            // The folder is created first so that GetFiles does not throw when no save has been
            // written yet.
            return Directory.GetFiles(GameFilesPaths.SaveFolderPath, "*.profile");
        }
        
        protected override string[] InternalGetAllLogFilesPaths()
        {
            var fileInfo = new DirectoryInfo(GameFilesPaths.SaveFolderPath);
            fileInfo.Create();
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
        #endregion


        protected override string InternalGetPlayerName()
        {
            string playerName = string.Empty;
            // The Steam persona name is used only after Steamworks is initialized; an empty result
            // falls back to the OS account name.
            if (SteamManager.Initialized)
                playerName = Steamworks.SteamFriends.GetPersonaName();

            if (string.IsNullOrEmpty(playerName))
                playerName = Environment.UserName;

            return playerName;
        }

        protected override float InternalGetUiScaleFactor()
        {
            return GameSettings.UiSettings.SteamDeckUITextScaling;
        }


        private string CreateSaveFilePath(ref string fileFirstName)
        {
            bool exits = SaveFileExists(fileFirstName);
            if (exits == false)
                return GameFilesPaths.SaveFolderPath + fileFirstName + ".profile";

            string newFileName = "";
            int id = 1;

            // The number is appended with no separator. If "Bob" and "Bob1" exist, "Bob1" is tried
            // and taken, then "Bob2" is tried and found free, so "Bob2" is returned.
            while (exits)
            {
                newFileName = $"{fileFirstName}{id}";
                exits = SaveFileExists(newFileName);
                id++;
            }

            fileFirstName = newFileName;
            return GameFilesPaths.SaveFolderPath + newFileName + ".profile";
        }
    }
}
