/// <summary>
/// Holds the experience and gold from a battle, set once at construction.
/// </summary>
public class BattleResult
{
    public int Exp { get; private set; }
    public int Gold { get; private set; }
    
    public BattleResult(int exp, int gold)
    {
        Exp = exp;
        Gold = gold;
    }
}
