/*
 * Serializable holder for damage amounts and crit, block and miss flags.
 */
using System;

[Serializable]
public class DamageData
{
    public bool IsCrit;
    public int Damage;
    public bool IsBlocked;
    public int TrueDamage;
    public bool Missed;
}
