/*
 * Lists single abilities as pooled half card items for a hero, highest Cost first, and hides
 * itself when nothing remains after removing nulls. With _enlargeOnHighlight set, hovering tweens
 * an item to 1.3 scale and plays a highlight sound, and leaving tweens it back and plays the
 * unhighlight sound. Items are tracked as they are created, so disabling the component can remove
 * their pointer handlers before the pool disables them.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Tools.Pooling;
using UnityEngine;

public class HalfCardsCollectionDisplayManager : MonoBehaviour
{
    [SerializeField]
    private HalfCardLi _cardListItemPrefab;

    [SerializeField]
    private Transform _cardListItemsContainer;

    [SerializeField]
    private bool _enlargeOnHighlight;

    private ObjectPool<HalfCardLi> _cardListItemsPool;
    private Ability[] _abilityDataCollection;

    private readonly List<HalfCardLi> _currentCardListItems = new List<HalfCardLi>();


    private void Awake()
    {
        _cardListItemsPool = new ObjectPool<HalfCardLi>(_cardListItemPrefab, _cardListItemsContainer);
    }

    public void ShowHalfCards(IEnumerable<Ability> abilitiesData, Hero hero)
    {
        // Nulls are filtered before Cost is read. For example, costs 1, 3 and 2 are shown as 3, 2,
        // 1.
        _abilityDataCollection = abilitiesData
            .Where(abilityData =>
            {
                return abilityData != null;
            })
            .OrderByDescending(abilityData =>
            {
                return abilityData.Cost;
            })
            .ToArray();

        // If this object was active, deactivating it for an empty list runs OnDisable, which
        // clears the previous items.
        gameObject.SetActive(_abilityDataCollection.Length != 0);

        foreach (Ability abilityData in _abilityDataCollection)
        {
            CreateHalfCardListItem(abilityData, hero);
        }
    }

    private HalfCardLi CreateHalfCardListItem(Ability abilityData, Hero hero)
    {
        HalfCardLi cardListItem = _cardListItemsPool.GetPooledObject();

        // Resetting the scale undoes any hover enlargement left on a reused item.
        cardListItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        cardListItem.Setup(abilityData, hero);

        cardListItem.UiEventsPropagator.OnPointerEntered += CardListItemOnPointerEnter;
        cardListItem.UiEventsPropagator.OnPointerExited += CardListItemOnPointerExit;

        // Each subscribed item is recorded so its handlers can be detached later.
        _currentCardListItems.Add(cardListItem);

        // The item is activated explicitly after setup and subscription.
        cardListItem.gameObject.SetActive(true);

        return cardListItem;
    }

    private void CardListItemOnPointerEnter(GameObject cardListItem)
    {
        if (_enlargeOnHighlight)
        {
            // Grows to 1.3 scale over 0.1 seconds. The exit handler returns it to 1.0.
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
        // Handlers come off first so items reused from the pool start without this manager's old
        // subscriptions.
        foreach (HalfCardLi cardListItem in _currentCardListItems)
        {
            cardListItem.UiEventsPropagator.OnPointerEntered -= CardListItemOnPointerEnter;
            cardListItem.UiEventsPropagator.OnPointerExited -= CardListItemOnPointerExit;
        }

        _cardListItemsPool.DisableAll();
        _currentCardListItems.Clear();
    }
}
