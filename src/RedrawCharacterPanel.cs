/*
 * Builds the list of effect lines shown for one character, combining predicted redraw results with
 * an ability's results. Setup recycles the pooled line items and picks the owner's two redraw
 * entries, one on itself and one on another character. It finds the opposing character, which is
 * the hero for an enemy owner and the current enemy otherwise. Each redraw entry is merged with
 * the ability outcome for the same character into heal, armor and status lines. If the owner cast
 * the ability, lines for its remaining effect kinds are added too. StatusEffectData and
 * RedrawCharacterResult hold the merged values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using CoreGame.Abilities;
using CoreGame.Data;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using Tools.Pooling;
using UnityEngine;
using CoreGame.Data.Ability;

public class RedrawCharacterPanel : MonoBehaviour
{
    [SerializeField] private RedrawEffectLI _pref;
    [SerializeField] private Transform _contaner;
    [SerializeField] private SkillTooltip _tooltip;

    private ObjectPool<RedrawEffectLI> _objectPool;

    private BattleData _battleData => GameData.Current.BattleData;
    private Character _owner;
    
    public void Setup(Character caster, List<RedrawCharacterResult> redrawResult, AbilityResult abilityResult)
    {
        // The pool is created on the first Setup; every call then hides all earlier lines so stale
        // entries do not show.
        _objectPool ??= new ObjectPool<RedrawEffectLI>(_pref, _contaner);
        _objectPool.DisableAll();

        // Returns early only when both inputs are missing; an ability result with no redraw list
        // still produces lines.
        if (redrawResult == null || redrawResult.Count == 0)
        {
            if (abilityResult == null)
                return;
        }

        _owner = caster;
        // This is the redraw entry the owner cast on someone else; it is null when there is none
        // or when the list is null.
        var caterResult =
            redrawResult?.Where(x => x.Caster == _owner && x.Target != _owner).FirstOrDefault();
            
        var targetResult =
            redrawResult?.Where(x => x.Caster == _owner && x.Target == _owner).FirstOrDefault();

        
        Character target = _battleData.CurrentEnemy;
        if (_owner is Enemy)
            target = _battleData.Hero;

        var targetEffectResult = EffectHelper.GetCharacterAbilityResult(abilityResult, target);
        var casterEffectResult = EffectHelper.GetCharacterAbilityResult(abilityResult, _owner);

        // Each call pairs a redraw entry with the ability outcome for the same character: first
        // the owner's own, then the opposing character's.
        CreateHealLI(targetResult, casterEffectResult, abilityResult);
        CreateArmorLI(targetResult, casterEffectResult, abilityResult);
        CreateSELI(targetResult, casterEffectResult, abilityResult);
        
        CreateHealLI(caterResult, targetEffectResult, abilityResult);
        CreateArmorLI(caterResult, targetEffectResult, abilityResult);
        CreateSELI(caterResult, targetEffectResult, abilityResult);

        // Extra effect lines are added only for an ability the owner cast.
        if(abilityResult == null || abilityResult.Caster != _owner)
            return;
        
        string abilityId = abilityResult.AblityId;
        if (!string.IsNullOrEmpty(abilityId))
        {
            var ability = AbilityDatabase.GetAbilityById(abilityId);
            foreach (var effect in ability.Effects)
            {
                // Heal, armor and status effects are skipped because the merged lines above
                // already show them.
                if(effect is HealEffect || effect is ArmorEffect || effect is AddStatusEffect)
                    continue;

                // Effects aimed at the caster side go to the owner; everything else goes to the
                // opposing character, and is dropped if there is none.
                if (effect.Target == AbilityEffectTarget.Caster ||
                    effect.Target == AbilityEffectTarget.CasterGroup || effect.Target == AbilityEffectTarget.CasterGroupOther)
                {
                    CreateEffectLi(_owner,effect,abilityResult,false);
                }
                else if (target != null)
                {
                    CreateEffectLi(target, effect, abilityResult,false);
                }
            }
        }
    }
    
    private void CreateEffectLi(Character target, Effect effect, AbilityResult result, bool isDelay)
    {
        // The ability id stays null when there is no result, and is passed on to the line item as
        // is.
        string abilityId = null;
        if(result != null)
            abilityId = result.AblityId;
        var effectLi = _objectPool.GetPooledObject();
        effectLi.Setup(effect, _owner, target, abilityId,isDelay);
        effectLi.gameObject.SetActive(true);
    }

    public void HideTooltip()
    {
        if (_tooltip != null)
        {
            _tooltip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Either source may be null. Example: a redraw heal of 3 plus 2 added HP from the ability
    /// gives 5.
    /// </summary>
    private int GetHealValue(RedrawCharacterResult redrawResult, CharacterAbilityResult abilityResult)
    {
        int value = 0;
        if (redrawResult != null)
        {
            value += redrawResult.HealValue;
        }
        
        if (abilityResult != null)
        {
            value += abilityResult.AddedHpPoints;
        }

        return value;
    }

    private int GetArmorValue(RedrawCharacterResult redrawResult, CharacterAbilityResult abilityResult)
    {
        int value = 0;
        if (redrawResult != null)
        {
            value += redrawResult.ArmorValue;
        }
        
        if (abilityResult != null)
        {
            value += abilityResult.AddedArmorPoints;
        }

        return value;
    }

    private List<StatusEffectData> GetStatusEffects(RedrawCharacterResult redrawResult, CharacterAbilityResult abilityResult)
    {
        // Returns null only when both sources are missing; otherwise it returns a list, which may
        // be empty.
        if (redrawResult == null && abilityResult == null)
            return null;
        
        List<StatusEffectData> statusEffects = new List<StatusEffectData>();
        if (redrawResult != null)
        {
            foreach (var se in redrawResult.StatusEffects)
            {
                // Entries are merged by type and delay flag, so two delayed entries of the same
                // type with values 2 and 3 become one entry of 5, while a non-delayed entry of
                // that type stays separate; the int cast drops fractions.
                var seData = statusEffects.Where(t => t.Type == se.Type && t.IsDelay == se.isDelay).FirstOrDefault();
                if(seData == null)
                    statusEffects.Add(new StatusEffectData(){Type = se.Type, value = (int)se.Value, IsDelay = se.isDelay});
                else
                    seData.value += (int)se.Value;
            }
        }

        if (abilityResult != null)
        {
            foreach (var se in abilityResult.StatusEffects)
            {
                var seData = statusEffects.Where(t => t.Type == se.Type && t.IsDelay == se.isDelay).FirstOrDefault();
                if(seData == null)
                    statusEffects.Add(new StatusEffectData(){Type = se.Type, value = (int)se.Value, IsDelay = se.isDelay});
                else
                    seData.value += (int)se.Value;
            }
        }
        
        return statusEffects;
    }
    
    private void CreateHealLI(RedrawCharacterResult redrawResult, CharacterAbilityResult charResult, AbilityResult result)
    {
        // When the redraw entry is missing, the target comes from the ability result instead.
        if (redrawResult == null && charResult == null)
            return;

        int healValue = GetHealValue(redrawResult, charResult);
        // A total of zero draws no line.
        if(healValue == 0)
            return;
        
        Character target = null;
        if (redrawResult != null)
        {
            target = redrawResult.Target;
        }
        else
        {
            target = charResult.Target.Character;
        }
                           
        // The effect is marked Caster when it lands on the owner and Target otherwise.
        AbilityEffectTarget effTarget = AbilityEffectTarget.Caster;
        if (_owner != target)
        {
            effTarget = AbilityEffectTarget.Target;
        }

        HealEffect healEffect = new HealEffect()
        {
            Value = healValue,
            Target = effTarget
        };
        
        // Heal and armor lines always pass true as the delay flag.
        CreateEffectLi(target, healEffect, result,true);
    }
    
    private void CreateArmorLI(RedrawCharacterResult redrawResult, CharacterAbilityResult charResult, AbilityResult result)
    {
        if (redrawResult == null && charResult == null)
            return;

        int armorValue = GetArmorValue(redrawResult, charResult);
        if(armorValue == 0)
            return;
        
        Character target = null;
        if (redrawResult != null)
            target = redrawResult.Target;
        else
            target = charResult.Target.Character;

        // An existing Protection status lowers the armor shown by its value. Example: armor 5 with
        // Protection 2 shows 3; a result of zero or below still produces a line.
        var se = target.GetStatusEffect(StatusEffectType.Protection);
        AbilityEffectTarget effTarget = AbilityEffectTarget.Caster;
        if (_owner != target)
        {
            effTarget = AbilityEffectTarget.Target;
        }

        if (se != null)
        {
            int leftVal = armorValue - (int)se.Value;
            ArmorEffect armorEffect = new ArmorEffect()
            {
                Value = leftVal,
                Target = effTarget
            };
            CreateEffectLi(target, armorEffect, result, true);
        }
        else
        {
            ArmorEffect armorEffect = new ArmorEffect()
            {
                Value = armorValue,
                Target = effTarget
            };
            CreateEffectLi(target, armorEffect, result, true);
        }
    }
    
    private void CreateSELI(RedrawCharacterResult redrawResult, CharacterAbilityResult charAbilityResult, AbilityResult abilityResult)
    {
        // A non-null list means at least one source exists, so one of the target lookups below has
        // data.
        var statusEffects = GetStatusEffects(redrawResult, charAbilityResult);
        if(statusEffects == null || statusEffects.Count == 0)
            return;
        
        Character target = null;
        if (redrawResult != null)
            target = redrawResult.Target;
        else
            target = charAbilityResult.Target.Character;

        AbilityEffectTarget effTarget = AbilityEffectTarget.Caster;
        if (_owner != target)
        {
            effTarget = AbilityEffectTarget.Target;
        }
        
        // One line is created per merged entry, each carrying its own delay flag.
        foreach (var stat in statusEffects)
        {
            var cse = new AddStatusEffect()
            {
                StatusEffect = stat.Type,
                IsDelay = stat.IsDelay,
                Value = stat.value,
                Target = effTarget
            };

            CreateEffectLi(target, cse, abilityResult, stat.IsDelay);
        }
    }
}

/// <summary>
/// Merged total of one status type for a given delay flag.
/// </summary>
public class StatusEffectData
{
    public StatusEffectType Type;
    public bool IsDelay;
    public int value;
}

/// <summary>
/// Predicted outcome of a redraw for one caster and target pair: heal, armor and accumulated status
/// effects.
/// </summary>
public class RedrawCharacterResult
{
    public Character Target;
    public int HealValue;
    public int ArmorValue;
    public Character Caster;
    public List<StatusEffect> StatusEffects = new List<StatusEffect>();
    public bool IsDirty;

    /// <summary>
    /// A missing list is recreated first. An existing entry with the same type and delay flag has
    /// the value added to it; a new entry starts with a Counter of 1.
    /// </summary>
    public void AddStatusEffect(StatusEffectType statusEffectType, int value, bool isDelayEffect)
    {
        if(StatusEffects == null)
            StatusEffects = new List<StatusEffect>();

        var effect = StatusEffects.Where(s => s.Type == statusEffectType && s.isDelay == isDelayEffect).FirstOrDefault();

        if (effect != null)
            effect.Value += value;
        else
        {
            StatusEffects.Add(new StatusEffect()
            {
               Value = value,
               Type = statusEffectType,
               Counter = 1,
               isDelay = isDelayEffect
            });
        }
    }
}
