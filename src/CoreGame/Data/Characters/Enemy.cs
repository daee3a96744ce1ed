/*
 * Enemy character data that adds AI, encounter, speech and sound settings to Character, plus a
 * queue of red and blue ability id pairs. Audio and battle reward data come from the matching
 * EnemyDataHolder. That holder is fetched from CharacterDatabase by Id on first use and then
 * cached.
 */
using System;
using System.Collections.Generic;
using CompoundAudio;
using CoreGame.BodyParts;
using Extensions;
using UnityEngine;

namespace CoreGame.Data.Characters
{
    [Serializable]
    public class AIAbilitySet
    {
        public string RedAbility;
        public string BlueAbility;

        public bool IsFirstAbilityRed;
    }
    
    [Serializable]
    public class Enemy: Character
    {
        [Header("Enemy specific")] 
        public string AIType;
        
        public SinType[] SinTypes;
        public BattleType BattleType;
        
        public int EncounterLevel;

        public string PresentationSfx;

        public string BattleSpeechGreetingTranslationKey;
        public string BattleSpeechFirstDamageDealtTranslationKey;
        public string BattleSpeechLowHealthTranslationKey;
        public string BattleSpeechDyingTranslationKey;

        public string RedrawAbility;
        public string StarterAbility;

        /// <summary>
        /// Starts as an empty array, so a new instance can be iterated without a null check.
        /// </summary>
        public AIAbilitySet[] AIAbilityQueue = Array.Empty<AIAbilitySet>();
        
        [HideInInspector]
        public BodyPart[] BodyParts;

        [NonSerialized]
        private EnemyDataHolder _dataHolder;

        /// <summary>
        /// A null lookup result is not cached and is retried on the next access. In that case the
        /// audio and reward properties below throw NullReferenceException.
        /// </summary>
        public EnemyDataHolder DataHolder => _dataHolder ?? (_dataHolder = CharacterDatabase.GetEnemyDataHolder(Id));

        public BaseAudioEvent AttackAudioEvent => DataHolder.AttackAudioEvent;
        public BaseAudioEvent HitAudioEvent => DataHolder.HitAudioEvent;
        public BattleRewardData BattleRewardData => DataHolder.BattleRewardData;
        
        public IEnumerable<IAbilityTarget> GetAbilityTargets()
        {
            // Yields only the enemy itself, lazily.
            yield return this;
        }

        public override void Initialize()
        {
        }
        
        public override string ToString()
        {
            // Log text with debug color tags around the id, level, battle type and sin types.
            return $"Enemy ID: {Id.WrapInDebugColorTag(Color.red)}, encounter level: "
                   + $"{EncounterLevel.ToString().WrapInDebugColorTag(Color.cyan)}, "
                   + $"battle type: {BattleType.ToString().WrapInDebugColorTag(Color.green)}, "
                   + $"sin types: {SinTypes.ContentsToString().WrapInDebugColorTag(Color.blue)}";
        }
    }
}
