/*
 * Lists double cards as pooled list items for a hero, sorted by the cost of each card's blue
 * ability from highest to lowest. It can also enlarge a card and play a sound while the pointer is
 * over it. Each created item is tracked so its pointer handlers can be removed later. Disabling
 * the component unsubscribes every tracked item, returns all items to the pool and clears the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Tools.Pooling;
using UnityEngine;

public class DoubleCardsCollectionDisplayManager : MonoBehaviour
{
    [SerializeField]
    private CardLI _cardListItemPrefab;

    [SerializeField]
    private Transform _cardListItemsContainer;

    /// <summary>
    /// When false, the hover handlers still run but do nothing.
    /// </summary>
    [SerializeField]
    private bool _enlargeOnHighlight;

    private ObjectPool<CardLI> _cardListItemsPool;
    private DoubleCard[] _doubleCardsCollection;

    private readonly List<CardLI> _currentCardListItems = new List<CardLI>();


    private void Awake()
    {
        _cardListItemsPool = new ObjectPool<CardLI>(_cardListItemPrefab, _cardListItemsContainer);
    }

    public void ShowDoubleCards(IEnumerable<DoubleCard> doubleCardsData, Hero hero)
    {
        // Null cards are removed before each card's blue ability is looked up for its cost.
        _doubleCardsCollection = doubleCardsData
            .Where(doubleCardData =>
            {
                return doubleCardData != null;
            })
            .OrderByDescending(doubleCardData =>
            {
                return AbilityDatabase.GetAbilityById(doubleCardData.BlueAbilityId).Cost;
            })
            .ToArray();

        // An empty result deactivates this object, and if it was active this runs OnDisable and
        // clears items from an earlier call. Otherwise the object is activated before items are
        // added.
        gameObject.SetActive(_doubleCardsCollection.Length != 0);
        
        foreach (DoubleCard doubleCard in _doubleCardsCollection)
        {
            CreateDoubleCardListItem(doubleCard, hero);
        }
    }

    private CardLI CreateDoubleCardListItem(DoubleCard doubleCard, Hero hero)
    {
        CardLI cardListItem = _cardListItemsPool.GetPooledObject();

        // The scale is reset because a pooled item may come back still at the 1.3 hover size.
        cardListItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        cardListItem.Setup(doubleCard, hero);

        cardListItem.UiEventsPropagator.OnPointerEntered += CardListItemOnPointerEnter;
        cardListItem.UiEventsPropagator.OnPointerExited += CardListItemOnPointerExit;

        // Tracking lets DisableAllListItems unsubscribe exactly the items subscribed here.
        _currentCardListItems.Add(cardListItem);

        return cardListItem;
    }

    private void CardListItemOnPointerEnter(GameObject cardListItem)
    {
        if (_enlargeOnHighlight)
        {
            // Scales up to 1.3 over 0.1 seconds. The exit handler tweens back to 1.0 over the same
            // time.
            cardListItem.transform.DOScale(1.3f, 0.1f);

            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
        }
    }

    private void CardListItemOnPointerExit(GameObject cardListItem)
    {
        if (_enlargeOnHighlight)
        {
            cardListItem.transform.DOScale(1.0f, 0.1f);

            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
        }
    }

    private void OnDisable()
    {
        DisableAllListItems();
    }

    private void DisableAllListItems()
    {
        // Handlers are removed before the pool disables the items, so a reused item does not
        // collect a second subscription from this manager.
        foreach (CardLI cardListItem in _currentCardListItems)
        {
            cardListItem.UiEventsPropagator.OnPointerEntered -= CardListItemOnPointerEnter;
            cardListItem.UiEventsPropagator.OnPointerExited -= CardListItemOnPointerExit;
        }

        _cardListItemsPool.DisableAll();
        _currentCardListItems.Clear();
    }
}
