/// <summary>
/// Five generic popup buttons valued 0 to 4 by position.
/// </summary>
public enum PopupGenericButtonType
{
    Yes,
    No,
    Confirm,
    Cancel,
    Ok
}
