/*
 * Holds configuration for an effect whose EffectType reports ArmorDamage: attack modifier, crit
 * chance and toggle, multistrike, a damage buff and an armor-reduction flag, with no behaviour of
 * its own.
 */
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace Assets.Scripts.CoreGame.Data.Ability.Effects
{
    public class ArmorDamageEffect : Effect
    {
        public float AttackModifier;
        public float BaseCritChance;
        public bool CanCrit;
        public int Multistrike;
        public int DamagePlayedBuff;
        public bool ReduceArmor;

        public override InstantEffectType EffectType => InstantEffectType.ArmorDamage;
    }    
}
