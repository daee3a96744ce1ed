/*
 * Module asset holding the hero and enemy assets a building unlocks. Unlike the template-based
 * holders, it builds new runtime data directly from its ID and itself, with no serialization copy.
 */
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Character unlock building module", menuName = "Data/Buildings/Modules/Character unlock", order = 1451)]
    public class CharacterUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public HeroDataHolder[] HeroesToUnlock;
        public EnemyDataHolder[] EnemiesToUnlock;

        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return new CharacterUnlockBuildingModuleData(Id, this);
        }
    }
}
