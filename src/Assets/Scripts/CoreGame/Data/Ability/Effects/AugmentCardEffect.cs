/*
 * Pairs a status effect type with a float multiplier for an effect reported as Augment, and holds
 * no logic.
 */
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace Assets.Scripts.CoreGame.Data.Ability.Effects
{
    public class AugmentCardEffect : Effect
    {
        public StatusEffectType Type;
        public float Multiplier;

        public override InstantEffectType EffectType => InstantEffectType.Augment;
    }    
}
