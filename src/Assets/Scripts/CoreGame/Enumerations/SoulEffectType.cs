/*
 * Soul effect kinds marked serializable, with members taking implicit values 0 to 23 in
 * declaration order.
 */
using System;

namespace Assets.Scripts.CoreGame.Enumerations
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so reordering or inserting members
    /// changes what already stored data maps to.
    /// </summary>
    [Serializable]
    public enum SoulEffectType
    {
        IncreaseHandSize,
        ReduceArmorOfBoth,
        HealHpCombatStart,
        HealAfterDealDmg,
        ArmorLoss,
        RegainArmorAfterReadrow,
        InitialRedraw,
        GainReadrawEffect,
        EnemyGain,
        DmgForProfanum,
        DmgForDebuff,
        CardForDmg,
        RemoveDebuffAfterRedraw,
        StatusCardBonus,
        SoulshardEffectBonus1,
        SoulshardEffectBonus2,
        PlayerGainStatus,
        EnemyGainReadrawEffect,
        MultistrikeBonus,
        StatusCardBonus2,
        EvokeDamage,
        EvokeArmor,
        EvokeStatusEffect,
        EvokeHeal
    }
}
