/*
 * Serializable pair of an enemy data asset and an integer value.
 */
using System;

[Serializable]
public class EnemyDataWithIntValue
{
    public EnemyDataHolder EnemyDataHolder;
    public int Value;
}
