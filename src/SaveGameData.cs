/*
 * Save file metadata: the save file's first name, save time and version strings, with a readable
 * one-line summary.
 */
using System;
using Tools;

[Serializable]
public class SaveGameData
{
    public SaveGameData(string saveFileName)
    {
        SaveFileFirstName = saveFileName;
    }

    public string SaveFileFirstName;

    /// <summary>
    /// Parses a number out of GameVersion through TextToolbox on every read, since it is a property
    /// rather than a stored field.
    /// </summary>
    public int GameChangesetNumber => TextToolbox.ParseNumber(GameVersion, true);

    public override string ToString()
    {
        return
            $"Save filename: {SaveFileFirstName}, date: {SaveDateTime.ToShortDateString()} {SaveDateTime.ToShortTimeString()}, version: {GameVersion}";
    }

    public DateTime SaveDateTime;
    public string   GameVersion;
    public string   GameDateVersion;
}
