/*
 * Saved campaign store of double cards keyed by id, where AddNewDoubleCard inserts a card or
 * replaces the one with the same id.
 */
using System;
using CoreGame.Data.Ability;
using UnityEngine;

[Serializable]
public class DoubleCardsData
{
	public SerializableDictionary<string, DoubleCard> DoubleCards => _doubleCards;
	private SerializableDictionary<string, DoubleCard> _doubleCards = new SerializableDictionary<string, DoubleCard>();
	
	public void AddNewDoubleCard(DoubleCard doubleCard)
	{
		if (_doubleCards.ContainsKey(doubleCard.Id))
		{
			_doubleCards[doubleCard.Id] = doubleCard;
		}
		else
		{
			_doubleCards.Add(doubleCard.Id, doubleCard);
		}
	}
}
