/*
 * Defines an asset, created from the Unity Create menu, that describes one soul: its id,
 * localisation keys, avatar id, will cost, value and effects. The computed properties resolve on
 * every read: the avatar sprite comes from AvatarsDatabase, the texts from Translate, and the
 * upgraded soul from SoulsDatabase through UpgradedDamnedId.
 */
using System.Collections.Generic;
using CoreGame.Data.Skin;
using UnityEngine;
using Extensions;

namespace Assets.Scripts.CoreGame.Data.Souls
{
    [CreateAssetMenu(fileName = "Soul Data", menuName = "Soul data holder")]
    public class SoulDataHolder : ScriptableObject
    {
        public bool IsTemperedDamned;
        public string SoulId;

        public string NameKey;

        public string DescriptionKey;

        public string Skin;

        public string AvatarId;

        public int WillCost;

        public int Value;

        public List<SoulsEffect> SoulsEffects;

        [Space]
        public string UpgradedDamnedId;

        public Sprite AvatarSprite => AvatarsDatabase.GetAvatar(AvatarId);

        public string NameTranslation => NameKey.Translate();

        public string DescriptionTranslation => DescriptionKey.Translate();

        public string EffectsDescriptionTranslation => DamnedHelper.GetDamnedEffectsDescriptionTranslation(this);
            

        /// <summary>
        /// Null when UpgradedDamnedId is null, empty or not a loaded soul id, because the lookup
        /// returns null in those cases.
        /// </summary>
        public SoulDataHolder UpgradedDamnedDataHolder => SoulsDatabase.GetDamnedDataHolderById(UpgradedDamnedId);
        
        public override string ToString()
        {
            return $"{nameof(SoulDataHolder)} damned ID: {SoulId}, name key: {NameKey}, will cost: {WillCost}";
        }
    }
}
