/*
 * Builds the save folder and config file paths under Unity's persistent data path, which is read
 * once in the static constructor. The save folder path ends with a slash.
 */
using UnityEngine;

public static class GameFilesPaths
{
    public const string SaveFileExtension = "profile";
    public const string LogFileExtension = "log";

    public static string SaveFolderPath { get { return _dataFolderPath + "/Saves/"; } }
    public static string ConfigFilePath { get { return _dataFolderPath + "/config.data"; } }

    private static readonly string _dataFolderPath;

    static GameFilesPaths()
    {
        _dataFolderPath = Application.persistentDataPath;
    }
}
