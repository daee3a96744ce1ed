/*
 * Ability target contract: a Character, HP change application, indicator toggle.
 */
using CoreGame.Data.Characters;

public interface IAbilityTarget
{
    Character Character { get; }
    void ApplyHpChange(int hpChange);
    void SetTargetIndicatorActive(bool active);
}
