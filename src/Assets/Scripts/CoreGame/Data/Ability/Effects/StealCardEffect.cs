/*
 * Stores one integer Value for an effect reported as the Steal type.
 */
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;

namespace Assets.Scripts.CoreGame.Data.Ability.Effects
{
    public class StealCardEffect : Effect
    {
        public int Value;

        public override InstantEffectType EffectType => InstantEffectType.Steal;
    }
}
