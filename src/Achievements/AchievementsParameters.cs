/*
 * Editor-filled data with no behaviour: each string holds an id and each list a set of ids,
 * grouped under inspector headers. Nothing here checks that an id exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// Ids of the enemies, buildings and card that the achievement checks compare against.
    /// </summary>
    [CreateAssetMenu(fileName = "Achievements parameters", menuName = "Settings/Achievements parameters", order = 1276)]
    public class AchievementsParameters : ScriptableObject
    {
        /// <summary>
        /// Unity stores these values by field name, so renaming a field loses its saved id.
        /// </summary>
        [Header("Enemies")]
        public string GunneryDeamonEnemyId;
        public string CerberusBossEnemyId;
        public string FeasterOfAfarEnemyId;
        public string FuryEnemyId;
        public string LilithEnemyId;
        public string MinosEnemyId;
        public string IndulgenceCardinalinosEnemyId;
        public string KoscheiEnemyId;
        public string ChernobogEnemyId;
        public string YellowEnemyId;

        [Header("Bosses")]
        public string BelzebubEnemyId;
        public string MolochEnemyId;
        public string AbaddonEnemyId;
        public string AsmodeusEnemyId;
        public string LuciferEnemyId;

        [Header("Cards")]
        public string MasochistCardId;

        [Header("Buildings")]
        public string CaravelWreckBuildingId;
        public string ChurchOfTheDragonBuildingId;
        /// <summary>
        /// These lists start empty rather than null, so code reading a fresh asset gets no entries;
        /// entries keep the order they were entered in.
        /// </summary>
        public List<string> JeanneBuildings = new List<string>();
        public List<string> CortezBuildings = new List<string>();
        public List<string> VladBuildings = new List<string>();
    }
}
