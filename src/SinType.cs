/// <summary>
/// Sin kinds: Undefined 0 and Unspecified 1, then five sins to 6.
/// </summary>
public enum SinType
{ 
    Undefined,
    Unspecified,
    Gluttony,
    Greed,
    Lust,
    Wrath,
    Heresy
}
