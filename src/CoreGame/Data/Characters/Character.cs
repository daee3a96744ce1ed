/*
 * Serializable abstract base for heroes and enemies: it holds stats, ability card ids, damned ids
 * and status effects as plain fields and lists, and serves as its own ability target. Damned ids
 * live in two lists, available and active. The getters copy these lists, and any banish pairs they
 * are given swap ids in the copy while the stored lists stay unchanged. Soul-effect lookups walk
 * the active ids and resolve each one through SoulsDatabase. The add and remove methods for
 * abilities and damned raise their events after the list changes, but the two Make methods move
 * ids without raising any event. HP and armor losses pass through CanLowerHpOrArmor, which a
 * subclass can override to block them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.BodyParts;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Skin;
using Extensions;
using UnityEngine;
using Visuals.Characters;
using Assets.Scripts.CoreGame.Data.Souls;
using Assets.Scripts.CoreGame.Enumerations;

namespace CoreGame.Data.Characters
{
    /// <summary>
    /// Fields marked NonSerialized are left out of serialization: the status effect list, the
    /// tempered boost, the view and the event backing fields. Several methods below check
    /// StatusEffects for null before they use it.
    /// </summary>
    [Serializable]
    public abstract class Character: IAbilityTarget
    {
        /// <summary>
        /// AllDamned yields the ids in AvailableDamned first and then those in ActiveDamned. Ids
        /// are added with List.Add and no duplicate check, so the same id can appear more than
        /// once.
        /// </summary>
        public List<string> AvailableDamned = new List<string>();
        public List<string> ActiveDamned = new List<string>();

        /// <summary>
        /// AddUnlockedAbility appends to both lists when addToEquipped is set, with no duplicate
        /// check. RemoveAbilityCardId removes only one occurrence from each list.
        /// </summary>
        public List<string> UnlockedAbilities = new List<string>();
        public List<string> EquippedAbilities = new List<string>();
        /// <summary>
        /// Double card ids. DismantleDoubleCardInDeck removes one occurrence and can unlock the
        /// card's red and blue abilities.
        /// </summary>
        public List<string> DoubeCards = new List<string>();

        public List<string> Attributes = new List<string>();

        [NonSerialized]
        public List<StatusEffect> StatusEffects = new List<StatusEffect>();
        
        /// <summary>
        /// AddStatusEffectBuff keeps at most one entry per status effect type and adds new values
        /// into it. GetStatusEffect reads the buffs through CharacterStatusEffectBuffHelper.
        /// </summary>
        [HideInInspector]
        public List<StatusEffectBuffData> Buffs = new List<StatusEffectBuffData>();
        
        public string Id;
        public string SkinId;
        
        public string Name;
        
        [I2.Loc.TermsPopup]
        public string DescriptionKey;
        
        public string AvatarId;
        public Color NameTextColor;

        public int MaxHp;
        /// <summary>
        /// ApplyHpChange keeps this between 0 and ModifiedMaxHp, not MaxHp.
        /// </summary>
        public int CurrentHp;

        public int CrytChance;
        
        public int Attack;
        
        /// <summary>
        /// ApplyArmorChange and SetArmor floor this at 0 with no upper bound. ResetBaseStats sets
        /// it back to ArmorCap.
        /// </summary>
        public int CurrentArmor;
        
        /// <summary>
        /// ChangeCharacterStat raises or lowers this for StatType.Armor. ArmorCap returns it
        /// unchanged.
        /// </summary>
        public int BaseArmorCap;

        public int DodgeChance;
        public int Protection;
        public int Dexterity;
        public int Will;
        public int Domination;
        public int Accuracy;

        public int TemporaryDamnedsMax;
        
        /// <summary>
        /// Runtime addition on top of TemporaryDamnedsMax. For example, a max of 2 and a boost of 1
        /// give a TemperedDamnedsLimit of 3, until ClearTemperedDamnedsLimit sets the boost back to
        /// 0.
        /// </summary>
        [NonSerialized]
        public int TemperedDamnedsBoost;

        public string CharacterDescription;
        
        public string DeathSfx;
        
        [NonSerialized]
        public CharacterView View;

        /// <summary>
        /// Both subclasses shown here implement this as an empty method.
        /// </summary>
        public abstract void Initialize();
        
        [field: NonSerialized]
        public event Action<string> OnAbilityUnlocked;
        [field: NonSerialized]
        public event Action<string> OnAbilityRemoved;
        [field: NonSerialized]
        public event Action<string> OnAbilityEquipped;
        [field: NonSerialized]
        public event Action<string> OnAvailableDamnedAdded;
        [field: NonSerialized]
        public event Action<string> OnAvailableDamnedRemoved;
        [field: NonSerialized]
        public event Action<string> OnActiveDamnedAdded;
        [field: NonSerialized]
        public event Action<string> OnActiveDamnedRemoved;
        [field: NonSerialized]
        public event Action<string> OnDamnedAdded;
        [field: NonSerialized]
        public event Action<string> OnDamnedRemoved;
        Character IAbilityTarget.Character => this;

        public IEnumerable<string> AllDamned => AvailableDamned.Concat(ActiveDamned);
        /// <summary>
        /// Looked up in SkinDatabase on every access, not cached. Avatar works the same way.
        /// </summary>
        public ISpineResource SkinAsset => SkinDatabase.GetSkinById(SkinId);
        public Sprite Avatar => AvatarsDatabase.GetAvatar(AvatarId);

        public int ArmorCap => BaseArmorCap;
        
        /// <summary>
        /// Модифицированное максимальное здоровье
        /// </summary>
        public int ModifiedMaxHp => CharacterStatHelper.GetStatValue(this, StatType.MaxHp);
        
        /// <summary>
        /// Модифицированный параметр атаки
        /// </summary>
        public int ModifiedAttack => CharacterStatHelper.GetStatValue(this, StatType.Damage);
        
        /// <summary>
        /// Translates Name; DescriptionKey is not used here.
        /// </summary>
        public string NameLocalized => Name.Translate();
        
        public int TemperedDamnedsLimit => TemporaryDamnedsMax + TemperedDamnedsBoost;

        /// <summary>
        /// The first buff whose type matches gets the value added and the method returns. Otherwise
        /// a new entry is appended. Example: adding 2 and then 3 for one type leaves a single entry
        /// with value 5.
        /// </summary>
        public void AddStatusEffectBuff(StatusEffectType statusEffectType, int value)
        {
            foreach(StatusEffectBuffData effectBuffData in Buffs)
            {
                if (effectBuffData.StatusEffectType == statusEffectType)
                {
                    effectBuffData.Value += value;
                    return;
                }
            }

            StatusEffectBuffData statusEffectBuffData = new StatusEffectBuffData
            {
                StatusEffectType = statusEffectType,
                Value = value
            };
            
            Buffs.Add(statusEffectBuffData);
        }
        
        public void ClearTemperedDamnedsLimit()
        {
            TemperedDamnedsBoost = 0;
        }

        /// <summary>
        /// When unlockAbilities is true, both abilities go into UnlockedAbilities without being
        /// equipped, and OnAbilityUnlocked fires twice. Then one occurrence of the card id is
        /// removed from DoubeCards, and no removal event is raised.
        /// </summary>
        public void DismantleDoubleCardInDeck(string doubleCardId, bool unlockAbilities)
        {
            DoubleCard doubleCard = DoubleCardDatabase.GetDoubleCard(doubleCardId);

            if (unlockAbilities)
            {
                AddUnlockedAbility(doubleCard.RedAbilityId);
                AddUnlockedAbility(doubleCard.BlueAbilityId);
            }

            DoubeCards.Remove(doubleCardId);
        }
        
        /// <summary>
        /// Creates the list if it is null. An effect that already exists for the type only gets the
        /// value added; its Counter and Turn stay as they were. Example: adding 2 at turn 1 and
        /// then 3 at turn 4 leaves one effect with Value 5 and Turn 1. A new effect starts with
        /// Counter 1 and the given turn.
        /// </summary>
        public void AddStatusEffect(StatusEffectType statusEffectType, int value, int turn)
        {
            if (StatusEffects == null)
            {
                StatusEffects = new List<StatusEffect>();
            }

            StatusEffect existingEffect =
                StatusEffects.Where(t => t.Type.Equals(statusEffectType)).FirstOrDefault();
            if (existingEffect != null)
            {
                existingEffect.Value += value;
            }
            else
            {
                existingEffect = new StatusEffect
                {
                    Type = statusEffectType,
                    Counter = 1,
                    Value = value,
                    Turn = turn
                };
                StatusEffects.Add(existingEffect);
            }
        }

        // gets Damneds which are not equipped, but can be equipped
        public List<string> GetUnEuippedDamneds(List<BanishDamnedPairs> banishDamnedPairs)
        {
            // Returns a copy of AvailableDamned with banishes reversed: any id that equals a
            // pair's newDamnedId becomes that pair's baseDamnedId. Example: with pair (base A, new
            // B), [B, C] becomes [A, C].
            List<string> result = new List<string>();
            result.AddRange(AvailableDamned);
            // if no banish pairs
            if(banishDamnedPairs == null)
            {
                return result;
            }
            // substitute banished damneds
            else
            {
                for (int i = 0; i < result.Count; i++)
                {
                    // The inner loop keeps going after a match, so a later pair whose newDamnedId
                    // equals the id just written replaces it again.
                    for (int j = 0; j < banishDamnedPairs.Count; j++)
                    {
                        if(result[i] == banishDamnedPairs[j].newDamnedId)
                        {
                            result[i] = banishDamnedPairs[j].baseDamnedId;
                        }
                    }
                }                
            }

            return result;
        }

        public List<string> GetActiveDamneds(List<BanishDamnedPairs> banishDamnedPairs)
        {
            // Works in the opposite direction from GetUnEuippedDamneds: any id equal to a pair's
            // baseDamnedId becomes its newDamnedId. With pair (A, B), active [A] becomes [B]. The
            // result is always a new list, never null.
            List<string> result = new List<string>();
            result.AddRange(ActiveDamned);
            // if no banish pairs
            if(banishDamnedPairs == null)
            {
                return result;
            }
            // substitute banished damneds
            else
            {
                for (int i = 0; i < result.Count; i++)
                {
                    for (int j = 0; j < banishDamnedPairs.Count; j++)
                    {
                        if(result[i] == banishDamnedPairs[j].baseDamnedId)
                        {
                            result[i] = banishDamnedPairs[j].newDamnedId;
                        }
                    }
                }                
            }

            return result;
        }
        
        public List<string> GetTemporaryDamneds(SoulEffectType soulEffectType)
        {
            List<string> result = new List<string>();
            // Uses the raw active ids, with no banish substitution.
            List<string> damneds = GetActiveDamneds(null);

            // Returns null, not an empty list, when nothing is active. Returns an empty list when
            // damned are active but none match.
            if(damneds == null || damneds.Count == 0)
            {
                return null;
            }

            foreach(string damned in damneds)
            {
                SoulDataHolder damnedData = SoulsDatabase.GetDamnedDataHolderById(damned);
                if(damnedData == null || damnedData.SoulsEffects == null)
                {
                    continue;
                }

                foreach(SoulsEffect soulsEffect in damnedData.SoulsEffects)
                {
                    // A damned is added once for each matching effect, so one with two matching
                    // effects appears twice.
                    if(soulsEffect.EffectType == soulEffectType)
                    {
                        result.Add(damned);
                    }
                }
            }

            return result;
        }
        
        public List<string> GetAllTemporaryDamneds()
        {
            List<string> result = new List<string>();
            List<string> damneds = GetActiveDamneds(null);

            if(damneds == null || damneds.Count == 0)
            {
                return null;
            }

            foreach(string damned in damneds)
            {
                SoulDataHolder damnedData = SoulsDatabase.GetDamnedDataHolderById(damned);
                // Skips any damned that is not tempered or has no effects list.
                if(damnedData == null || !damnedData.IsTemperedDamned || damnedData.SoulsEffects == null)
                {
                    continue;
                }

                // Adds the id once for each effect of any type. A tempered damned with three
                // effects appears three times; one with an empty effects list does not appear.
                foreach(SoulsEffect soulsEffect in damnedData.SoulsEffects)
                {
                    result.Add(damned);
                }
            }

            return result;
        }
        
        public List<SoulsEffect> GetSoulEffect(SoulEffectType soulEffectType, List<string> BlockedDamneds, List<BanishDamnedPairs> banishDamnedPairs)
        {
            List<SoulsEffect> result = new List<SoulsEffect>();
            // Banish substitution happens before the blocked check, so BlockedDamneds is compared
            // against the substituted ids. BlockedDamneds must not be null, because Contains is
            // called on it.
            List<string> damneds = GetActiveDamneds(banishDamnedPairs);
            
            if(damneds == null || damneds.Count == 0)
            {
                return null;
            }

            foreach(string damned in damneds)
            {
                if(BlockedDamneds.Contains(damned))
                {
                    continue;
                }

                SoulDataHolder damnedData = SoulsDatabase.GetDamnedDataHolderById(damned);
                if(damnedData == null || damnedData.SoulsEffects == null)
                {
                    continue;
                }

                foreach(SoulsEffect soulsEffect in damnedData.SoulsEffects)
                {
                    if(soulsEffect.EffectType == soulEffectType)
                    {
                        result.Add(soulsEffect);
                    }
                }
            }

            return result;
        }

        public SoulDataHolder GetSoulData(SoulsEffect soulsEffect, List<BanishDamnedPairs> banishDamnedPairs)
        {
            // Passing the same banish pairs that were given to GetSoulEffect lets the same damned
            // list be searched, so an effect found there maps back to its holder.
            List<string> damneds = GetActiveDamneds(banishDamnedPairs);
            
            if(damneds == null || damneds.Count == 0)
            {
                return null;
            }

            foreach(string damned in damneds)
            {
                SoulDataHolder damnedData = SoulsDatabase.GetDamnedDataHolderById(damned);
                if(damnedData == null || damnedData.SoulsEffects == null)
                {
                    continue;
                }

                foreach(SoulsEffect souls in damnedData.SoulsEffects)
                {
                    // Returns the first holder whose effects include this effect as compared with
                    // ==. If no active damned match, the method falls through and returns null.
                    if(souls == soulsEffect)
                    {
                        return damnedData;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The int cast truncates toward zero: 2.9 adds 2 and -1.5 subtracts 1. Only base fields
        /// change. Raising MaxHp does not raise CurrentHp, and Armor changes the cap but not
        /// CurrentArmor. Stat types not listed here are ignored.
        /// </summary>
        public void ChangeCharacterStat(StatType statType, float bonus)
        {
            switch (statType)
            {
                case StatType.Accuracy:
                    Accuracy += (int)bonus;
                    break;
                case StatType.Armor:
                    BaseArmorCap += (int)bonus;
                    break;
                case StatType.Damage:
                    Attack += (int)bonus;
                    break;
                case StatType.MaxHp:
                    MaxHp += (int)bonus;
                    break;
                case StatType.Protection:
                    Protection += (int)bonus;
                    break;
                case StatType.Dexterity:
                    Dexterity += (int)bonus;
                    break;
                case StatType.Will:
                    Will += (int)bonus;
                    break;
                case StatType.Domination:
                    Domination += (int)bonus;
                    break;
                case StatType.Slavery:
                    TemporaryDamnedsMax += (int)bonus;
                    break;
            }
        }

        public void ApplyArmorChange(int value)
        {
            // A subclass override of CanLowerHpOrArmor can block losses. Gains always go through.
            if (value < 0 && !CanLowerHpOrArmor())
            {
                return;
            }
            
            // Example: 3 armor plus -5 gives 0. No cap is applied, so armor can go above ArmorCap.
            CurrentArmor = Mathf.Clamp(CurrentArmor + value, 0, int.MaxValue);
        }

        public void SetArmor(int value)
        {
            CurrentArmor = Mathf.Clamp(value, 0, int.MaxValue);
        }

        public void ApplyHpChange(int hpChange)
        {
            if (hpChange < 0 && !CanLowerHpOrArmor())
            {
                return;
            }
            
            // Positive changes are also clamped: 8 HP plus 5 with a max of 10 gives 10. If
            // ModifiedMaxHp has dropped below CurrentHp, even a change of 0 lowers HP to the new
            // max.
            CurrentHp = Mathf.Clamp(CurrentHp + hpChange, 0, ModifiedMaxHp);
        }

        public void ResetBaseStats()
        {
            // Only armor is restored; HP is left as it is.
            CurrentArmor = ArmorCap;
        }

        public void SetTargetIndicatorActive(bool active)
        {
            if (active)
            {
                View.ShowAbilityTargetIndiicator();
            }
            else
            {
                View.HideAbilitytargetIndicator();
            }
        }

        public List<StatusEffectType> GetStatusEffects()
        {
            // The result is one entry per stored effect, in list order. It is empty when the list
            // is null.
            List<StatusEffectType> effectTypes = new List<StatusEffectType>();
            if(StatusEffects == null)
            {
                return effectTypes;
            }

            foreach(StatusEffect statusEffect in StatusEffects)
            {
                effectTypes.Add(statusEffect.Type);
            }

            return effectTypes;
        }

        public StatusEffect GetStatusEffect(StatusEffectType type)
        {
            if (StatusEffects == null || StatusEffects.Count == 0)
            {
                return null;
            }

            StatusEffect statusEffect =
                StatusEffects.Where(statusEffect => statusEffect.Type == type).FirstOrDefault();

            if (statusEffect != null)
            {
                // Applies buffs to the stored raw value through CharacterStatusEffectBuffHelper.
                float value = CharacterStatusEffectBuffHelper.GetStatusEffectValue(this, statusEffect.Type, statusEffect.Value);
                
                // The result is a new object with only Type and Value set, so Counter and Turn
                // keep their defaults. Changing it does not affect the stored effect; use
                // RefreshStatusEffectValue to do that.
                StatusEffect resultEffect = new StatusEffect
                {
                    Type = statusEffect.Type,
                    Value = value
                };

                return resultEffect;
            }

            return null;
        }

        public void RemoveStatusEffect(StatusEffect statusEffect)
        {
            // Matches with the list's equality check, so pass an element taken from StatusEffects.
            // Unlike the overload below, this does not check for a null list.
            StatusEffects.Remove(statusEffect);
        }

        public void RemoveStatusEffect(StatusEffectType effectType)
        {
            if (StatusEffects == null || StatusEffects.Count == 0)
            {
                return;
            }

            // Removes only the first effect of the type. AddStatusEffect keeps a single effect per
            // type.
            StatusEffect toRemove =
                StatusEffects.Where(statusEffect => statusEffect.Type == effectType).FirstOrDefault();
            if (toRemove != null)
            {
                StatusEffects.Remove(toRemove);
            }
        }

        /// <summary>
        /// Overwrites the stored raw value, before buffs. Does nothing if the type is absent; it
        /// does not create the effect.
        /// </summary>
        public void RefreshStatusEffectValue(StatusEffectType statusEffectType, int value)
        {
            if (StatusEffects == null || StatusEffects.Count == 0)
            {
                return;
            }

            StatusEffect effect =
                StatusEffects.Where(statusEffect => statusEffect.Type == statusEffectType).FirstOrDefault();
            
            if (effect != null)
            {
                effect.Value = value;
            }
        }
        
        /// <summary>
        /// Passes each id through the string overload, so an id that resolves to no ability is
        /// logged and skipped.
        /// </summary>
        public void AddUnlockedAbilities(bool addToEquipped, params string[] abilityIds)
        {
            foreach (var id in abilityIds)
            {
                AddUnlockedAbility(id, addToEquipped);
            }
        }

        /// <summary>
        /// Removes one occurrence from each of the three lists. OnAbilityRemoved fires even when
        /// the id was in none of them.
        /// </summary>
        public void RemoveAbilityCardId(string id)
        {
            UnlockedAbilities.Remove(id);
            EquippedAbilities.Remove(id);
            DoubeCards.Remove(id);
            
            OnAbilityRemoved?.Invoke(id);
        }

        public void AddUnlockedAbility(Ability.Ability ability, bool addToEquipped = false)
        {
            if (ability == null)
            {
                // A null ability changes no list and raises no event.
                Debug.LogWarning("Error when attempting to add new unlocked null-card");
                return;
            }
            
            UnlockedAbilities.Add(ability.Id);
            if (addToEquipped)
            {
                // Equipping here does not raise OnAbilityEquipped; only OnAbilityUnlocked fires.
                EquippedAbilities.Add(ability.Id);
            }
            
            OnAbilityUnlocked?.Invoke(ability.Id);
        }

        public void AddUnlockedAbility(string abilityId, bool addToEquipped = false)
        {
            // If AbilityHelper returns null for the id, the overload above logs a warning and adds
            // nothing.
            var ability = AbilityHelper.GetAbilityById(abilityId);
            AddUnlockedAbility(ability, addToEquipped);
        }

        private void AddEquippedAbility(Ability.Ability ability)
        {
            EquippedAbilities.Add(ability.Id);
            OnAbilityEquipped?.Invoke(ability.Id);
        }
        
        public bool IsAbilityEquipped(string id)
        {
            return EquippedAbilities.Contains(id);
        }
        
        public void AddDamned(string damnedId, bool available)
        {
            // Only ids that SoulsDatabase knows are accepted. An unknown id logs a warning and
            // leaves both lists and all events untouched.
            var damnedHolder = SoulsDatabase.GetDamnedDataHolderById(damnedId);
            if (damnedHolder == null)
            {
                Debug.LogWarning("Error when attempting to add new Damned with ID: " +
                                 damnedId.WrapInDebugColorTag(Color.red) + ", data holder cannot be found!");
                return;
            }

            if (available)
            {
                AvailableDamned.Add(damnedId);
                OnAvailableDamnedAdded?.Invoke(damnedId);
            }
            else
            {
                ActiveDamned.Add(damnedId);
                OnActiveDamnedAdded?.Invoke(damnedId);
            }
            
            // Fires after the list-specific event, for either list.
            OnDamnedAdded?.Invoke(damnedId);
        }

        public bool RemoveDamned(string damnedId, bool available = true)
        {
            // The default target is the available list. The events fire whether or not the id was
            // present, and the return value tells whether an occurrence was removed.
            bool removed;
            
            if (available)
            {
                removed = AvailableDamned.Remove(damnedId);
                OnAvailableDamnedRemoved?.Invoke(damnedId);
            }
            else
            {
                removed = ActiveDamned.Remove(damnedId);
                OnActiveDamnedRemoved?.Invoke(damnedId);
            }
            
            OnDamnedRemoved?.Invoke(damnedId);

            return removed;
        }

        public void MakeDamnedActive(SoulDataHolder damnedData)
        {
            // Moves one occurrence between the lists without raising events. The id is added to
            // ActiveDamned even if it was not in AvailableDamned. MakeDmanedAvailable works the
            // same way in reverse.
            AvailableDamned.Remove(damnedData.SoulId);
            ActiveDamned.Add(damnedData.SoulId);
        }
        
        public void MakeDmanedAvailable(SoulDataHolder damnedData)
        {
            ActiveDamned.Remove(damnedData.SoulId);
            AvailableDamned.Add(damnedData.SoulId);
        }
        
        /// <summary>
        /// Fallback method for God Mode
        /// </summary>
        protected virtual bool CanLowerHpOrArmor()
        {
            // Enemy keeps this base answer, so its HP and armor can always drop. Hero overrides
            // it.
            return true;
        }
    }
}
