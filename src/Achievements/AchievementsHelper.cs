using Steamworks;
using System;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// Thin wrapper over SteamUserStats. Every method returns false without calling Steam when
    /// Disabled is set or Steam is not initialized.
    /// </summary>
    public static class AchievementsHelper
    {
        /// <summary>
        /// When true, every method returns false and makes no Steam call.
        /// </summary>
        private static bool Disabled = false;
        /// <summary>
        /// Unlocks an achievement without updating it's progression (if any)
        /// </summary>
        /// <param name="achievementType"></param>
        /// <returns> If the achievement was unlocked. </returns>
        public static bool GiveAchievement(AchievementType achievementType)
        {
            if (Disabled)
            {
                return false;
            }

            if (!SteamManager.Initialized)
            {
                Debug.Log("Steamworks not initialized");
                return false;
            }
            // The enum member name is sent as the Steam API name, so each AchievementType name
            // must match an achievement defined on Steam.
            bool unlocked = SteamUserStats.SetAchievement(achievementType.ToString());
            // Pushes the change to Steam at once. Its result is ignored, so the return value
            // reflects only the local set call.
            SteamUserStats.StoreStats();
            return unlocked;
        }
        /// <summary>
        /// Unlocks an achievement without updating it's progression (if any)
        /// </summary>
        /// <param name="achievementType"></param>
        /// <returns> If the achievement was unlocked. </returns>
        public static bool GiveAchievement(string achievementType)
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            bool unlocked = SteamUserStats.SetAchievement(achievementType);
            SteamUserStats.StoreStats();
            return unlocked;
        }
        /// <summary>
        /// Updates an achievement statistic
        /// </summary>
        /// <param name="statType"></param>
        /// <param name="newValue"></param>
        /// <returns> If the progress value of the stat was properly update</returns>
        public static bool SetStat(AchievementStatisticType statType, int newValue)
        {
            return SetStat(statType.ToString(), newValue);
        }
        /// <summary>
        /// Updates an achievement statistic
        /// </summary>
        /// <param name="statName"></param>
        /// <param name="newValue"></param>
        /// <returns> If the progress value of the stat was properly update</returns>
        public static bool SetStat(string statName, int newValue)
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            // True when Steam accepted the value locally; the upload result from StoreStats is not
            // returned.
            bool unlocked = SteamUserStats.SetStat(statName, newValue);
            SteamUserStats.StoreStats();
            return unlocked;
        }
        /// <summary>
        /// Adds an additional progress value to a statistic
        /// </summary>
        /// <param name="statType"></param>
        /// <param name="additionalValue"></param>
        /// <returns> If the progress value of the stat was properly update </returns>
        public static bool AddProgressToStat(AchievementStatisticType statType, int additionalValue)
        {
            return AddProgressToStat(statType.ToString(), additionalValue);
        }
        /// <summary>
        /// Adds an additional progress value to a statistic
        /// </summary>
        /// <param name="statType"></param>
        /// <param name="additionalValue"></param>
        /// <returns> If the progress value of the stat was properly update </returns>
        public static bool AddProgressToStat(string statType, int additionalValue)
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            // Read-then-write: if the current value cannot be read, nothing is written and false
            // is returned. For example, a stored 3 plus additionalValue 2 writes 5, and a negative
            // value lowers the stat.
            if (GetStatValue(statType, out int currentValue))
            {
                bool unlocked = SteamUserStats.SetStat(statType.ToString(), currentValue + additionalValue);
                SteamUserStats.StoreStats();
                return unlocked;
            }
            return false;
        }

        /// <summary>
        /// Indicates the achievement progress on Steam client.
        /// </summary>
        /// <param name="achievementType"></param>
        /// <param name="currentProgress"></param>
        /// <param name="maxProgress"></param>
        /// <returns></returns>
        public static bool ShowAchievementProgress(AchievementType achievementType, uint currentProgress, uint maxProgress)
        {
            return ShowAchievementProgress(achievementType.ToString(), currentProgress, maxProgress);
        }

        /// <summary>
        /// Indicates the achievement progress on Steam client.
        /// </summary>
        /// <param name="achievementType"></param>
        /// <param name="currentProgress"></param>
        /// <param name="maxProgress"></param>
        /// <returns></returns>
        public static bool ShowAchievementProgress(string achievementType, uint currentProgress, uint maxProgress)
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }

            // Asks the Steam client to show a progress notice, for example 3 of 10.
            bool unlocked = SteamUserStats.IndicateAchievementProgress(achievementType, currentProgress, maxProgress);
            SteamUserStats.StoreStats();
            return unlocked;
        }

        public static bool GetStatValue(AchievementStatisticType statType, out int statValue)
        {
            return GetStatValue(statType.ToString(), out statValue);
        }
        public static bool GetStatValue(string statType, out int statValue)
        {
            // Stays 0 whenever false is returned before Steam is asked.
            statValue = 0;
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            // False when Steam cannot supply the named stat, for example an unknown name.
            return SteamUserStats.GetStat(statType, out statValue);
        }
        /// <summary>
        /// Removes an achievement from Steam cloud.
        /// </summary>
        /// <param name="achievementType"></param>
        /// <returns>If the achievement was properly removed.</returns>
        public static bool ClearAchievement(AchievementType achievementType)
        {
            return ClearAchievement(achievementType.ToString());
        }
        /// <summary>
        /// Removes an achievement from Steam cloud.
        /// </summary>
        /// <param name="achievementType"></param>
        /// <returns>If the achievement was properly removed.</returns>
        public static bool ClearAchievement(string achievementType)
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            bool wasRemoved = SteamUserStats.ClearAchievement(achievementType);
            SteamUserStats.StoreStats();
            return wasRemoved;
        }

        /// <summary>
        /// Clears all achievements from Steam Cloud.
        /// </summary>
        /// <returns>If all achievements were properly removed.</returns>
        public static bool ClearAllAchievements()
        {
            if (Disabled)
            {
                Debug.Log("Disabled");
                return false;
            }
            if (!SteamManager.Initialized)
            {
                Debug.Log("Steam manager not");
                return false;
            }
            Debug.LogWarning("Removing all achievements!");
            // Covers every member of AchievementType, not only unlocked ones.
            var achievementTypes = (AchievementType[])Enum.GetValues(typeof(AchievementType));
            var allCleared = true;
            for (int i = 0; i < achievementTypes.Length; i++)
            {
                // && short-circuits: after the first failed clear, the remaining achievements are
                // not attempted at all.
                allCleared = allCleared && ClearAchievement(achievementTypes[i]);
            }
            // Runs even when a clear failed, so the clears that did succeed are still stored.
            SteamUserStats.StoreStats();
            return allCleared;
        }

        /// <summary>
        /// Unlocks every AchievementType member and returns true only if all of them succeeded.
        /// </summary>
        public static bool GiveAllAchievements()
        {
            if (Disabled)
            {
                return false;
            }
            if (!SteamManager.Initialized)
            {
                return false;
            }
            Debug.LogWarning("Giving all achievements!");
            var achievementTypes = (AchievementType[])Enum.GetValues(typeof(AchievementType));
            var allGiven = true;
            for (int i = 0; i < achievementTypes.Length; i++)
            {
                // && short-circuits: after the first failed unlock, the remaining achievements are
                // skipped.
                allGiven = allGiven && GiveAchievement(achievementTypes[i]);
            }
            SteamUserStats.StoreStats();
            return allGiven;
        }
    }
}
