/// <summary>
/// Battle kinds valued by position, Undefined 0 through Boss 5.
/// </summary>
public enum BattleType
{
    Undefined,
    Unspecified,
    Tutorial,
    Regular,
    Elite,
    Boss
}
