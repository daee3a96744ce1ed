/*
 * Keeps a list of registered hand cards and remembers the card whose tooltip was last shown, so
 * that hiding affects only that card or, if none is remembered, every registered card.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandCardsTooltipManager : MonoBehaviour
{
	private List<HandCardData> _handCardsData = new List<HandCardData>();
	private HandCardData _currentHandCardData;

	public void RegisterHandCardData(HandCardData handCardData)
	{
		_handCardsData.Add(handCardData);
	}

	public void UnregisterHandCardData(HandCardData handCardData)
	{
		_handCardsData.Remove(handCardData);
	}

	public void ShowTooltipForHandCardData(HandCardData handCardData)
	{
		_currentHandCardData = handCardData;
		_currentHandCardData.CardListItem.ShowTooltip();
	}

	public void HideTooltip()
	{
		// If a card is remembered, only its tooltip is hidden and the reference is cleared. The
		// loop over all cards runs only when nothing was remembered.
		if (_currentHandCardData != null)
		{
			_currentHandCardData.CardListItem.HideTooltip();
			_currentHandCardData = null;
			return;
		}

		foreach (HandCardData handCardData in _handCardsData)
		{
			handCardData.CardListItem.HideTooltip();
		}
	}
}
