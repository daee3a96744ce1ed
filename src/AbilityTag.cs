/// <summary>
/// Three ability tags with implicit values 0 through 2, in listed order.
/// </summary>
public enum AbilityTag
{
    Leader,
    Counter,
    Berserker
}
