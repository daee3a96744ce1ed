/*
 * Keeps a static map from soul id to SoulDataHolder asset. The map is filled from the
 * SoulDataHolder assets in the Resources folder Souls when the class is first touched. A lookup
 * returns null for a null, empty or unknown id. The bulk lookup yields one result per requested
 * id, in order, and any of them may be null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CoreGame.Data.Skin;
using Random = UnityEngine.Random;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.CoreGame.Data.Souls
{
    public static class SoulsDatabase
    {
        private static Dictionary<string, SoulDataHolder> _soulsMap = new Dictionary<string, SoulDataHolder>();
        
        /// <summary>
        /// Returns the live map itself, so changes a caller makes alter every later lookup.
        /// </summary>
        public static Dictionary<string, SoulDataHolder> GetSoulsDict()
        {
            return _soulsMap;
        }

        public static IEnumerable<SoulDataHolder> AllDamnedDataHolders => _soulsMap.Select(soulsMapKeyValuePair => soulsMapKeyValuePair.Value);
        static SoulsDatabase()
        {
            InitSoulsDatabase();
        }

        public static void InitSoulsDatabase()
        {
            var damnedsDataHolders = Resources.LoadAll<SoulDataHolder>(@"Souls");

            foreach (var damnedDataHolder in damnedsDataHolders)
            {
                // When two assets share a SoulId, the first one loaded is kept. Calling
                // InitSoulsDatabase again adds only ids that are not yet present.
                if (!_soulsMap.ContainsKey(damnedDataHolder.SoulId))
                {
                    _soulsMap.Add(damnedDataHolder.SoulId, damnedDataHolder);
                }
            }
        }

        public static SoulDataHolder GetDamnedDataHolderById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return _soulsMap.ContainsKey(id) ? _soulsMap[id] : null;
        }

        public static IEnumerable<SoulDataHolder> GetDamnedDataHoldersByIds(IEnumerable<string> damnedIds)
        {
            // The loop is lazy: no lookup runs until the caller enumerates the sequence.
            foreach (string id in damnedIds)
            {
                yield return GetDamnedDataHolderById(id);
            }
        }
    }
}
