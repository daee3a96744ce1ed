// Stand-in for Steamworks.NET (the Steam client is not here: stats and achievements are kept in memory).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> _achievements = new HashSet<string>();
        private static readonly Dictionary<string, int> _stats = new Dictionary<string, int>();

        /// <summary>
        /// Any name succeeds here; Steamworks.NET returns false for one the app does not define.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            _achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = _achievements.Contains(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            _achievements.Remove(pchName);
            return true;
        }

        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            return !_achievements.Contains(pchName) && nCurProgress < nMaxProgress;
        }

        public static bool SetStat(string pchName, int nData)
        {
            _stats[pchName] = nData;
            return true;
        }

        /// <summary>Every stat is known here; one never set reads 0.</summary>
        public static bool GetStat(string pchName, out int pData)
        {
            _stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }

    public static class SteamFriends
    {
        /// <summary>
        /// Reads the GAME_PLAYER_NAME environment variable, empty when unset, instead of the Steam
        /// user's persona name.
        /// </summary>
        public static string GetPersonaName()
        {
            return Environment.GetEnvironmentVariable("GAME_PLAYER_NAME") ?? string.Empty;
        }

        /// <summary>There is no overlay here: nothing opens.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
        }
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            return false;
        }
    }
}
