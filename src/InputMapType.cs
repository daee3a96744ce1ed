/// <summary>
/// Default is 0, ABXYPad is set to 2, so PSPad is 3 and Switch 4; no member has 1.
/// </summary>
public enum InputMapType
{
    Default,
    ABXYPad = 2,
    PSPad,
    Switch
}
