/*
 * Handles the start of a turn for either side. If the hero or the enemy is dead, it ends the
 * battle through EndBattleState. Otherwise it applies the Armorsmith effect to the status effect
 * targets and routes by current faction: the player goes to PickCardState and the enemy to
 * BeforeEnemyTurnState.
 */
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnStartTurnStatusEffectState : GameState
{
    [SerializeField]
    private float _statusEffctTextAnimationDuration;

    private BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        StartCoroutine(OnActiveCoroutine());
    }

    private IEnumerator OnActiveCoroutine()
    {
        if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
        {
            stateMachine.GotoState<EndBattleState>();
            yield break;
        }

        ApplyArmorsmithStatusEffect();

        // A faction that is neither Player nor Enemy requests no transition, which leaves this
        // state active.
        if (_battleData.CurrentFaction == Faction.Player)
        {
            stateMachine.GotoState<PickCardState>();
            yield break;
        }
        else if (_battleData.CurrentFaction == Faction.Enemy)
        {
            stateMachine.GotoState<BeforeEnemyTurnState>();
            yield break;
        }
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    private void ApplyArmorsmithStatusEffect()
    {
        List<Character> characters = EffectHelper.GetStatusEffectTargets();
        foreach (Character character in characters)
        {
            StatusEffect armorsmithStatusEffect = character.GetStatusEffect(StatusEffectType.Armorsmith);
            if (armorsmithStatusEffect != null)
            {
                // Armor grows by the effect's Value cast to int before EffectHelper processes the
                // Armorsmith effect. The log shows the same amount next to the localised character
                // name.
                character.ApplyArmorChange((int)armorsmithStatusEffect.Value);
                EffectHelper.ApplyStatusEffect(character, StatusEffectType.Armorsmith);

                string characterName = LocalizationManager.GetTranslation(character.Name);
                SingletonMonoBehaviour<CombatLog>.Instance.ShowRegainArmorLog(characterName, (int)armorsmithStatusEffect.Value);
            }
        }
    }

}
