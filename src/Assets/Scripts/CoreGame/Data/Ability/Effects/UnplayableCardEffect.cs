/*
 * Declares an effect with no fields whose only content is reporting the Unplayable effect type.
 */
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace Assets.Scripts.CoreGame.Data.Ability.Effects
{
    public class UnplayableCardEffect : Effect
    {
        public override InstantEffectType EffectType => InstantEffectType.Unplayable;
    }    
}
