/*
 * Serializable set of three card rarity chance values, one set per battle type in RewardSettings.
 */
using System;

[Serializable]
public class BattleReward
{
    public int CommonCardChance;
    public int RareCardChance;
    public int LegendaryCardChance;
}
