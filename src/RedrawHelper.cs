/*
 * Builds the preview of what the current enemy's redraw ability would do, and stores it in
 * BattleData.RedrawResult. It chooses a target, creates two ability results for that target, then
 * folds the stored delayed armor, heal and status effects into the final result.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Game.Tactic;
using Tools;
using CoreGame.Abilities;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using DG.Tweening;

public static class RedrawHelper {
    private static BattleData BattleData => GameData.Current.BattleData;
    
    public static void CreateRedrawResult()
    {       
        string abilityId = BattleData.CurrentEnemy.RedrawAbility;
        Ability ability  = AbilityDatabase.GetAbilityById(abilityId);
        Character target = null;
        
        // If the redraw ability is not found, the hero is used as the target; the result is still
        // created with the id that was not found.
        if (ability == null)
        {
            target = BattleData.Hero;
        }
        else
        {
            // Abilities aimed at the caster or the caster's group target the enemy itself; all
            // others pick a target through the AI helper.
            if (ability.PossibleTarget == TargetType.Caster || ability.PossibleTarget == TargetType.Caster_group ||
                ability.PossibleTarget == TargetType.Caster_group_other)
            {
                target = BattleData.CurrentEnemy;
            }
            else
            {
                target = AIHelper.GetPossibleTarget(ability);
            }
        }
        
        // No target means RedrawResult is left as it was.
        if (target == null) return;
        
        // Two separate results are built from the same call. Only the final one has its caster set
        // and receives the delayed effects; the other is what the enemy panel is shown.
        BattleData.RedrawResult.AbilityResultFinal = AbilityHelper.CreateAbilityResult(abilityId, target, true);
        BattleData.RedrawResult.EnemyAbilityResult = AbilityHelper.CreateAbilityResult(abilityId, target, true);
        BattleData.RedrawResult.AbilityResultFinal.Caster = BattleData.CurrentEnemy;
        ApplyRewrawResult();
    }

    /// <summary>
    /// For each stored per-character delay entry, this writes its armor and heal values into the
    /// matching character result. Each status effect is flagged as delayed before it replaces the
    /// value there.
    /// </summary>
    private static void ApplyRewrawResult()
    {
        foreach (RedrawCharacterResult delayEffectsResult in BattleData.RedrawResult.DelayEffectsResults)
        {
            CharacterAbilityResult characterAbilityResult = EffectHelper.GetCharacterAbilityResult(BattleData.RedrawResult.AbilityResultFinal, delayEffectsResult.Target);
            characterAbilityResult.AddedArmorPoints = delayEffectsResult.ArmorValue;
            characterAbilityResult.AddUsedArmor(false, delayEffectsResult.ArmorValue, false);
            characterAbilityResult.AddedHpPoints = delayEffectsResult.HealValue;
            if (delayEffectsResult.StatusEffects != null && delayEffectsResult.StatusEffects.Count > 0)
            {
                foreach (StatusEffect statusEffect in delayEffectsResult.StatusEffects)
                {
                    statusEffect.isDelay = true;
                    characterAbilityResult.ReplaceStatusEffectValue(statusEffect);
                }
            }
        }
    }
}
