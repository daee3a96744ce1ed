/*
 * Pairs a hand card item with the layout values it rests at in the hand (position, rotation,
 * scale, sorting order) and with its origin and target pile. Transform, events and the double card
 * are read through the item, and the item can be converted to CardLI implicitly.
 */
using CoreGame.Abilities;
using CoreGame.Data;
using CoreGame.Data.Ability;
using UnityEngine;

public class HandCardData
{
    public CardLI CardListItem;
    public Vector3 HandPosition;
    public Quaternion HandRotation;
    public Vector3 HandScale;
    public int HandSortingOrder;
    public bool IsAnimated;
    public Vector2 OriginalSize;
    public CardOrigin CardOrigin;
    public PileType CardTargetPilePos;
    public Transform Transform => CardListItem.transform;
    public RectTransform RectTransform => Transform as RectTransform;
    public UiEventsPropagator UiEventsPropagator => CardListItem.UiEventsPropagator;
    public DoubleCard DoubleCard => CardListItem.DoubleCard;

    /// <summary>
    /// Playable when either half has enough mana. Any soulshard above zero makes both halves count
    /// as payable, so the card is then always playable.
    /// </summary>
    public bool CanBePlayed()
    {
        Ability abilityData = AbilityDatabase.GetAbilityById(DoubleCard.RedAbilityId);
        Ability abilityData2 = AbilityDatabase.GetAbilityById(DoubleCard.BlueAbilityId);

        bool canPayWithSoulShards = GameData.Current.CampaignData.Soulshards > 0;

        bool byManaRed = AbilityHelper.HasEnoughManaToBePlayed(abilityData) || canPayWithSoulShards;
        bool byManaBlue = AbilityHelper.HasEnoughManaToBePlayed(abilityData2) || canPayWithSoulShards;
        return byManaRed || byManaBlue;
    }

    public static implicit operator CardLI(HandCardData handCardData)
    {
        return handCardData.CardListItem;
    }
}
