using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

/// <summary>
/// Effect class representing the SelfStatusEffectDmg effect with the properties that are needed for playing it.
/// </summary>
public class SelfStatusEffectDamage : Effect
{
    /// <summary>
    /// Type of effect.
    /// </summary>
    public override InstantEffectType EffectType => InstantEffectType.SelfStatusEffectDmg;
    
    /// <summary>
    /// Status effect whose stack count roll directly translates into damage.
    /// </summary>
    public StatusEffectType StatusEffect;
    
    /// <summary>
    /// Damage modifier.
    /// </summary>
    public float AttackModifier;
    
    /// <summary>
    /// Base critical chance of this ability.
    /// </summary>
    public float BaseCritChance;
    
    /// <summary>
    /// True if this ability can crit.
    /// </summary>
    public bool CanCrit;

    /// <summary>
    /// How many enemy this ability can target.
    /// </summary>
    public int Multistrike;
    
    /// <summary>
    /// Damage buff.
    /// </summary>
    public int DamagePlayedBuff;
    
    /// <summary>
    /// True if both the status effect and damage is reduced during resolution.
    /// </summary>
    public bool ReduceStatusEffect;
}
