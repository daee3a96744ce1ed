/*
 * Asset holding kill-count entries that each carry popup data. GetEnemyKillPopupDataFromKillsCount
 * scans them in array order and returns the data of the first entry that matches, or null when
 * none does.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy kill popup data", menuName = "Data/Enemy kill popup", order = 1414)]
public class EnemyKillPopupDataHolder : ScriptableObject
{
    [Serializable]
    public class EnemyKillsCountWithPopupData
    {
        public EnemyKillPopupData EnemyPopupData;

        [Tooltip("On how many kills will this popup show. Negative number will show the popup every time the enemy, this holder is attached to, is defeated.")]
        public int RequiredKillsCount = 1;
    }

    public EnemyKillsCountWithPopupData[] EnemyKillsCountWithPopupsData = Array.Empty<EnemyKillsCountWithPopupData>();

    public EnemyKillPopupData GetEnemyKillPopupDataFromKillsCount(int killsCount)
    {
        foreach (EnemyKillsCountWithPopupData enemyKillsCountWithPopupData in EnemyKillsCountWithPopupsData)
        {
            // A negative RequiredKillsCount matches any count, so it shadows every entry placed
            // after it. For example, entries {3, -1} return the first entry for count 3 and the
            // second entry for count 2.
            if (enemyKillsCountWithPopupData.RequiredKillsCount < 0 || enemyKillsCountWithPopupData.RequiredKillsCount == killsCount)
            {
                return enemyKillsCountWithPopupData.EnemyPopupData;
            }
        }
        return null;
    }
}
