/*
 * Serializable group of an enemy's damned soul holders, with an encounter level increase that
 * defaults to 1.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;

[Serializable]
public class EnemyDamnedSet
{
    public SoulDataHolder[] Damned = new SoulDataHolder[0];

    public int EncounterLevelIncrease = 1;
}
