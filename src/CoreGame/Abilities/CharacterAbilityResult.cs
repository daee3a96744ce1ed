/*
 * Collects what one ability use did to a single target: damage entries, armor consumed, status
 * effects gained or removed, cards drawn or discarded, damned ids, and running totals. Callers
 * fill it through the Add and Use methods, which append records or bump counters. They read totals
 * back through UsedArmor and GetEffectUsedData. No method here clears any list or counter, so a
 * reused instance keeps accumulating.
 */
using System.Collections.Generic;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

namespace CoreGame.Abilities {
    public class CharacterAbilityResult {
        public IAbilityTarget Target;
        public List<DamageData> DamageDatas = new List<DamageData>();
        public List<DamageData> UsedArmorPoints = new List<DamageData>();
        public List<StatusEffect> StatusEffects = new List<StatusEffect>();
        public List<StatusEffectType> StatusEffectsToRemove = new List<StatusEffectType>();

        public List<AbilityData> DrawnSkills = new List<AbilityData>();
        public List<AbilityData> DrawnSkillsToHand = new List<AbilityData>();
        public List<AbilityData> DrawnSkillsToDiscard = new List<AbilityData>();
        public List<AbilityData> DiscardedCards = new List<AbilityData>();

        public List<string> Damneds = new List<string>();
        public List<string> DamnedsToRemove = new List<string>();

        public int BlockedDamage;
        public int DamageTaken;
        public int UsedShieldCount;
        public int TrueDamage;
        public int AddedArmorPoints;
        public int AddedHpPoints;
        public bool IsCrit;
        public bool DamageWasBlocked;

        public Character NewAITarget;

        /// <summary>
        /// Counts how many times UseStatusEffect was called per type; a type with no key has zero
        /// uses, which GetEffectUsedData reports as 0.
        /// </summary>
        public Dictionary<StatusEffectType, int> _statusEffectUseMap = new Dictionary<StatusEffectType, int>();
        public int AdditionalSkillsCount;
        public int DiscardCardCount;
        public int TemperedDamnedLimitBoost;


        /// <summary>
        /// The first call for a type stores 1 and later calls increment it, so three calls for the
        /// same type leave 3.
        /// </summary>
        public void UseStatusEffect(StatusEffectType statusEffectType) {
            if( _statusEffectUseMap.ContainsKey( statusEffectType ) ) {
                _statusEffectUseMap[statusEffectType]++;
            } else {
                _statusEffectUseMap.Add( statusEffectType, 1 );
            }
        }

        public int GetEffectUsedData(StatusEffectType statusEffectType) {
            if( _statusEffectUseMap.ContainsKey( statusEffectType ) ) {
                return _statusEffectUseMap[statusEffectType];
            }

            return 0;
        }

        /// <summary>
        /// Recomputed on each call by summing Damage over UsedArmorPoints, so entries of 4 and 6
        /// give 10 and an empty list gives 0.
        /// </summary>
        public int UsedArmor() {
            var armor = 0;
            foreach( var damageData in UsedArmorPoints) {
                armor += damageData.Damage;
            }

            return armor;
        }

        /// <summary>
        /// Merges by type: if an effect of the same type is already listed, its Value grows by
        /// se.Value and se itself is not stored. Otherwise se is appended. For example, an existing
        /// Value of 2 plus an incoming 3 leaves one entry with 5.
        /// </summary>
        public void AddStatusEffect(StatusEffect se) {
            foreach( var statusEffect in StatusEffects ) {
                if( statusEffect.Type == se.Type ) {
                    statusEffect.Value += se.Value;

                    return;
                }
            }
            
            StatusEffects.Add( se );
        }

        public void ReplaceStatusEffectValue(StatusEffect se) {
            foreach( var statusEffect in StatusEffects ) {
                if( statusEffect.Type == se.Type ) {
                    statusEffect.Value += se.Value;

                    return;
                }
            }
            
            StatusEffects.Add( se );
        }

        /// <summary>
        /// Only dmg is added to DamageTaken. trueDamage is stored in the new entry but not added to
        /// the TrueDamage field.
        /// </summary>
        public void AddDamageTaken(int dmg, bool isCrit, bool isBlocked, int trueDamage, bool missed = false) {
            DamageTaken += dmg;
            DamageDatas.Add( new DamageData {
                Damage = dmg,
                IsCrit = isCrit,
                IsBlocked = isBlocked,
                TrueDamage = trueDamage,
                Missed = missed
            } );
        }
        
        /// <summary>
        /// Unlike AddDamageTaken, this updates no total field, because UsedArmor derives the sum
        /// from this list.
        /// </summary>
        public void AddUsedArmor(bool isBlocked, int dmg, bool isCrit) {
            UsedArmorPoints.Add( new DamageData {
                Damage = dmg,
                IsCrit = isCrit,
                IsBlocked = isBlocked
            } );
        }

        /// <summary>
        /// Ids are appended without a duplicate check, so the same id can appear more than once.
        /// </summary>
        public void AddDamned(string damnedId) {
            Damneds.Add( damnedId );
        }
    }
}
