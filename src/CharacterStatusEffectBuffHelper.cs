/*
 * Adds a character's buff to a base status-effect value. Only the first buff matching the type
 * counts; a null character or an empty buff list returns the base unchanged.
 */
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

public static class CharacterStatusEffectBuffHelper
{
    public static float GetStatusEffectValue
        (Character character, StatusEffectType statusEffectType, float statusEffectBaseValue)
    {
        if (character == null || character.Buffs == null || character.Buffs.Count == 0)
        {
            return statusEffectBaseValue;
        }
        
        foreach (var buff in character.Buffs)
        {
            if (buff.StatusEffectType == statusEffectType)
            {
                // Example: base 5 with a first matching buff of 2 gives 7; any later buff of the
                // same type is ignored.
                return statusEffectBaseValue + buff.Value;
            }
        }
        return statusEffectBaseValue;
    }
}
