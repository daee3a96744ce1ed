/*
 * Serializable record holding the id of the last reward card.
 */
using System;

[Serializable]
public class BattleRewardsData
{
    public string LastRewardCardId;
}
