/*
 * Carries one ability use from CreateAbilityResult, where effects fill it, to ApplyAbilityResult,
 * which skips it unless IsHit is set. PerformAbility sets CasterStunned instead of applying it.
 */
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

namespace CoreGame.Abilities
{
    public class AbilityResult
    {
        public string AblityId;
        public List<string> ScorchDamneds = new List<string>();
        public List<string> DamnedsToRemove = new List<string>();
        public string DoubleCardId;
        public bool IsHit;
        public Character Caster;
        public bool CasterStunned;
        public Character Target;
        public Character AbilityOwner;
        public bool CardMustBeRemovedAfterUsed;
        public bool IsRouletteAbility;
        public bool IsChainAbility;
        public int NextTriggeredSlabInChain;
        public Data.Ability.Ability AbilityToSwitch;
        public bool IsRestoreAbility;
        public bool TriggerTemperedDamneds;
        public int EvokeValue;
        public bool StealthAbility;

        /// <summary>
        /// One entry per affected target. ApplyAbilityResult walks them in order to change
        /// statuses, HP, armor, damneds and card piles.
        /// </summary>
        public List<CharacterAbilityResult> CharactersAbilityResult = new List<CharacterAbilityResult>();
    }
}
