/*
 * Refreshes the hero and enemy redraw preview panels from BattleData.RedrawResult. Tooltips are
 * hidden first.
 */
using UnityEngine;
using System.Linq;
using CoreGame.Abilities;
using Visuals.Characters;

public class RedrawPanel : SingletonMonoBehaviour<RedrawPanel> {
    [SerializeField]
    private RedrawCharacterPanel _heroPanel;
    [SerializeField]
    private RedrawCharacterPanel _enemyPanel;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    public void UpdatePanel()
    {
        _heroPanel.HideTooltip();
        _enemyPanel.HideTooltip();
        CharacterAbilityResult heroResult = null;
        CharacterAbilityResult enemyResult = null;
        RedrawResult redrawResult = _battleData.RedrawResult;
        // With no redraw result the panels keep their old contents, but their tooltips have
        // already been hidden.
        if (redrawResult == null) return;

        heroResult = redrawResult.AbilityResultFinal.CharactersAbilityResult.Where(t => t.Target.Character == _battleData.Hero).FirstOrDefault();
        enemyResult = redrawResult.AbilityResultFinal.CharactersAbilityResult.Where(t => t.Target.Character == _battleData.CurrentEnemy).FirstOrDefault();
        if (redrawResult.RedrawAbilty != null)
        {
            string abilITyID = redrawResult.RedrawAbilty.Id;
        }

        // Both panels get the same per-character list; only the enemy panel also receives the
        // enemy ability result.
        _heroPanel.Setup(_battleData.Hero, redrawResult.CharacterResults, null);
        _enemyPanel.Setup(_battleData.CurrentEnemy, redrawResult.CharacterResults, redrawResult.EnemyAbilityResult);
    }
}
