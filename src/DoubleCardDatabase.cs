/*
 * Static lookup of double cards by id. Init fills it from holder assets in a Resources folder, and
 * RefreshDatabase then adds the campaign's saved cards. Entries are only added or overwritten,
 * never removed, and a lookup by ability pair that finds no card creates and registers a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DoubleCardDatabase
{
    public static void Init()
    {
        var loader = Resources.LoadAll("DoubleDards", typeof(DoubleCardDataHolder));
        foreach (var all in loader)
        {
            var doubleCardholder = all as DoubleCardDataHolder;
            var id = doubleCardholder.DoubleCard.Id;
            if (string.IsNullOrEmpty(id)) continue;
            // A later asset whose id was already seen replaces the earlier card.
            if (_doubleCardsDB.ContainsKey(id))
            {
                _doubleCardsDB[id] = doubleCardholder.DoubleCard;
            }
            else
            {
                _doubleCardsDB.Add(id, doubleCardholder.DoubleCard);
            }
        }

        Debug.Log($"DoubleCardDatabase: {_doubleCardsDB.Count} double cards");
    }

    public static DoubleCard GetDoubleCard(string id)
    {
        if (string.IsNullOrEmpty(id)) return null;
        if (_doubleCardsDB.ContainsKey(id))
        {
            return _doubleCardsDB[id];
        }

        return null;
    }

    public static void RefreshDatabase()
    {
        // A campaign card wins over an asset card that shares its key.
        foreach (var doubleCardData in GameData.Current.CampaignData.DoubleCardsData.DoubleCards)
        {
            var key = doubleCardData.Key;
            var doubleCard = doubleCardData.Value;
            if (_doubleCardsDB.ContainsKey(key))
            {
                _doubleCardsDB[key] = doubleCard;
            }
            else
            {
                _doubleCardsDB.Add(key, doubleCard);
            }
        }
    }

    public static DoubleCard GetDoubleCard(string redAbility, string blueAbility)
    {
        DoubleCard card = null;
        // Scans every card; when several share the pair, the one enumerated last is returned.
        foreach (var doubleCardData in _doubleCardsDB)
        {
            var dc = doubleCardData.Value;
            if ((dc.RedAbilityId == redAbility) && (dc.BlueAbilityId == blueAbility))
            {
                card = dc;
            }
        }

        if (card == null)
        {
            // AddNewDoubleCard saves the new card in campaign data and refreshes this dictionary,
            // so the next lookup for the same pair finds it.
            card = DoubleCardHelper.AddNewDoubleCard(redAbility, blueAbility);
        }

        return card;
    }

    public static Dictionary<string, DoubleCard> _doubleCardsDB = new Dictionary<string, DoubleCard>();
}
