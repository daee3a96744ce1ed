/*
 * Runtime data for a module that unlocks heroes and enemies. Both lists are read live from the
 * holder asset rather than stored in the data, and each property skips empty array slots lazily.
 * The holder is cached after its first lookup by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class CharacterUnlockBuildingModuleData : BaseBuildingModuleData
    {
        public CharacterUnlockBuildingModuleDataHolder DataHolder
        {
            get { return _buildingModuleDataHolder ?? (_buildingModuleDataHolder = GenericDataHolder as CharacterUnlockBuildingModuleDataHolder); }
        }

        public IEnumerable<HeroDataHolder> HerosToUnlock
        {
            // Throws if the holder cannot be resolved or its HeroesToUnlock array is null; the
            // enemies property has the same requirement for EnemiesToUnlock.
            get { return DataHolder.HeroesToUnlock.Where(character => character != null); }
        }

        public IEnumerable<EnemyDataHolder> EnemiesToUnlock
        {
            get { return DataHolder.EnemiesToUnlock.Where(character => character != null); }
        }

        [NonSerialized] private CharacterUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

        public CharacterUnlockBuildingModuleData(string id, CharacterUnlockBuildingModuleDataHolder buildingModuleDataHolder) : base(id, buildingModuleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = buildingModuleDataHolder;
        }
    }
}
