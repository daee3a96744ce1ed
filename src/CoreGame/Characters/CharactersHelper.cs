/*
 * Answers hero unlock questions from building data. It finds which heroes the player's constructed
 * buildings unlock, whether a given hero is among them, and whether any building in the game could
 * unlock a hero at all. Unlocks come only from character-unlock building modules.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CoreGame.Data.Characters;
using Buildings;

namespace CoreGame.Characters
{
    public class CharactersHelper
    {
        /// <summary>
        /// Returns true when the hero appears in a constructed building's unlock list.
        /// </summary>
        public static bool IsHeroUnlocked(Hero heroData)
        {
            // Matches by hero Id and stops at the first hit. Because the unlock list is enumerated
            // lazily, only buildings up to the match are examined.
            foreach (var unlockedHeroData in GetUnlockedHeroeDataHolders().Select(heroDataHolder => heroDataHolder.Hero))
            {
                if (unlockedHeroData.Id.Equals(heroData.Id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A lazy iterator over the player profile's constructed buildings. Entries without a
        /// DataHolder are skipped, and the holder actually used is looked up again by the
        /// building's Id, so an Id with no registered holder is skipped too. Null heroes are
        /// dropped, and a hero listed by several modules is yielded once per module.
        /// </summary>
        public static IEnumerable<HeroDataHolder> GetUnlockedHeroeDataHolders()
        {
            var constructedBuildings = PlayerProfileData.Instance.PlayerMetaProgressionData.ConstructedBuildings.Values;
            foreach (var constructedBuilding in constructedBuildings)
            {
                if (constructedBuilding.DataHolder != null)
                {
                    var buildingDataHolder = BuildingsHelper.GetBuildingDataHolder(constructedBuilding.Id);
                    if (buildingDataHolder == null)
                    {
                        continue;
                    }

                    foreach (var buildingModule in buildingDataHolder.BuildingModuleDataHolders)
                    {
                        if (!(buildingModule is CharacterUnlockBuildingModuleDataHolder))
                        {
                            continue;
                        }

                        var characterUnlockBuildingModule = buildingModule as CharacterUnlockBuildingModuleDataHolder;
                        foreach (var heroToUnlock in characterUnlockBuildingModule.HeroesToUnlock)
                        {
                            if (heroToUnlock != null)
                            {
                                yield return heroToUnlock;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches every building in the game, constructed or not, skipping null modules and null
        /// hero lists. Holders are compared with ==, not by hero Id as IsHeroUnlocked does.
        /// </summary>
        public static bool CanHeroBeUnlocked(HeroDataHolder heroDataHolder)
        {
            var heroesToUnlock =
                from buildingModuleDataHolder in BuildingsHelper.GetBuildingModuleDataHolderFromBuildingsCollection<CharacterUnlockBuildingModuleDataHolder>(BuildingsHelper.AllGameBuildings)
                where buildingModuleDataHolder != null && buildingModuleDataHolder.HeroesToUnlock != null
                from c in buildingModuleDataHolder.HeroesToUnlock
                select c;
            
            foreach (var data in heroesToUnlock)
            {
                if (data == heroDataHolder)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
