/// <summary>
/// Eight statistic kinds valued 0 to 7 by position.
/// </summary>
public enum StatisticTypes
{
    Strength,
    Protection,
    Dexerity,
    Accuracy,
    Will,
    Domination,
    MaxHp,
    BaseArmor
}
