/*
 * Stores one integer Value for an effect whose EffectType is Requisition, and holds no logic.
 */
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace Assets.Scripts.CoreGame.Data.Ability.Effects
{
    public class RequisitionCardEffect : Effect
    {
        public int Value;

        public override InstantEffectType EffectType => InstantEffectType.Requisition;
    }    
}
