/*
 * Holds the enemy redraw preview: the final and enemy ability results, plus per-character delayed
 * effect entries. The entries are found or created by target and caster pairs.
 */
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Tools;
using System.Linq;

public class RedrawResult {
    /// <summary>
    /// Looked up again on every access from the current enemy's redraw ability id.
    /// </summary>
    public Ability RedrawAbilty => AbilityDatabase.GetAbilityById(GameData.Current.BattleData.CurrentEnemy.RedrawAbility);
    public AbilityResult AbilityResultFinal;
    public AbilityResult EnemyAbilityResult;
    public List<RedrawCharacterResult> CharacterResults = new List<RedrawCharacterResult>();
    /// <summary>
    /// Another name for CharacterResults, the same list, not a copy.
    /// </summary>
    public List<RedrawCharacterResult> DelayEffectsResults => CharacterResults;

    /// <summary>
    /// Returns the entry for this exact target and caster pair, or creates, marks dirty and stores
    /// a new one, so each pair has at most one entry.
    /// </summary>
    public RedrawCharacterResult GetCharacterResult(Character character, Character caster)
    {
        RedrawCharacterResult characterResult = DelayEffectsResults.Where(t => t.Target==character && t.Caster==caster).FirstOrDefault();

        if (characterResult == null)
        {
            characterResult         = new RedrawCharacterResult();
            characterResult.Target  = character;
            characterResult.Caster  = caster;
            characterResult.IsDirty = true;
            DelayEffectsResults.Add(characterResult);
        }

        return characterResult;
    }

    /// <summary>
    /// Clears both results and empties the entry list, which also empties DelayEffectsResults.
    /// </summary>
    public void ClearRedrawResult()
    {
        AbilityResultFinal = null;
        EnemyAbilityResult = null;
        CharacterResults.Clear();
    }
}
