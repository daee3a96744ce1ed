/*
 * Serializable record of an ability id with its owner, end pile and card origin.
 */
using System;
using CoreGame.Data.Characters;
using Extensions;

[Serializable]
public class AbilityData

{
    public string Id;
    public Character Owner;
    public PileType CardEndPosition;
    public CardOrigin CardOrigin;
}
