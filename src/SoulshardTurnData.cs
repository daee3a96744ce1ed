/*
 * Serializable record of a soulshard turn: the double card played, its two abilities and which
 * were applied.
 */
using System;
using CoreGame.Data.Ability;

[Serializable]
public class SoulshardTurnData
{
	public bool IsSoulshardTurn;
	public bool IsBlueAbilityApplyed;
	public bool IsRedAbilityApplyed;
	public string DoubleCardId;
	public Ability BlueAbility;
	public Ability RedAbility;
}
