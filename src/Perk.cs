/*
 * Base asset for perks: each subclass reports its PerkType and builds its own description text.
 */
using UnityEngine;

public abstract class Perk : ScriptableObject
{
    public abstract PerkType PerkType { get; }
    
    public abstract string Description();
}
