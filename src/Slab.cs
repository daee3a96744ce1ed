/*
 * Serializable pairing of a slab index with its selected ability id.
 */
using System;

[Serializable]
public class Slab
{
    public int Index;
    public string SelectedAbility;
}
