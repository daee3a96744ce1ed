/*
 * Hero character data that adds experience, levels, perks and special and shop ability lists to
 * Character. The level is computed by HeroLevelingHelper from this hero. Audio comes from the
 * HeroDataHolder, which is looked up in CharacterDatabase by Id and cached once found.
 */
using System;
using System.Collections.Generic;
using CompoundAudio;
using UnityEngine;

namespace CoreGame.Data.Characters
{
    [Serializable]
    public class Hero: Character
    {
        public string CharacterDevelopmentScreenIllustrationId;
        public List<string> SpecialAbilities;
        public List<string> ShopAbilities;
        public LevelData[] LevelDatas;
        public int Experience;
        public string CardBaseImageId;
        public List<PerkData> Perks;
        
        [NonSerialized]
        private HeroDataHolder _dataHolder;
        
        public HeroDataHolder DataHolder => _dataHolder ?? (_dataHolder = CharacterDatabase.GetHeroDataHolder(Id));

        public int HeroLevel => HeroLevelingHelper.GetCurrentLevel(this);

        /// <summary>
        /// Counts LevelDatas entries.
        /// </summary>
        public int MaxLevel => LevelDatas.Length;
        
        public BaseAudioEvent AttackAudioEvent => DataHolder.AttackAudioEvent;
        public BaseAudioEvent HitAudioEvent => DataHolder.HitAudioEvent;

        public override void Initialize()
        {
        }

        protected override bool CanLowerHpOrArmor()
        {
            // Read on every HP or armor change. While the console god mode flag is on, heroes take
            // no losses.
            return !ConsoleController.IsGodModeOn;
        }
    }
}
