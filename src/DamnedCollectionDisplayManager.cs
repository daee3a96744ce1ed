/*
 * Fills a container with pooled card views for a set of soul data holders, highest Value first.
 * Awake builds the pool over the container, and ShowDamnedCards filters and sorts its input and
 * takes one pooled card per entry. Disabling the component disables every pooled card at once.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Tools.Pooling;
using UnityEngine;

public class DamnedCollectionDisplayManager : MonoBehaviour
{
    [SerializeField]
    private DamnedCardBehaviour _damnedCardPrefab;

    [SerializeField]
    private Transform _cardListItemsContainer;

    private ObjectPool<DamnedCardBehaviour> _damnedCardsPool;
    private SoulDataHolder[] _damnedDataHolders;

    private readonly List<DamnedCardBehaviour> _currentDamnedCards = new List<DamnedCardBehaviour>();


    private void Awake()
    {
        _damnedCardsPool = new ObjectPool<DamnedCardBehaviour>(_damnedCardPrefab, _cardListItemsContainer);
    }

    public void ShowDamnedCards(IEnumerable<SoulDataHolder> damnedDataHolders)
    {
        // Nulls are dropped before sorting, so Value is never read from a null entry. For example,
        // values 3, null and 7 show as 7, then 3.
        _damnedDataHolders = damnedDataHolders
            .Where(damnedDataHolder =>
            {
                return damnedDataHolder != null;
            })
            .OrderByDescending(damnedDataHolder =>
            {
                return damnedDataHolder.Value;
            })
            .ToArray();

        foreach (SoulDataHolder damnedDataHolder in _damnedDataHolders)
        {
            CreateDamnedCard(damnedDataHolder);
        }
    }

    private DamnedCardBehaviour CreateDamnedCard(SoulDataHolder damnedDataHolder)
    {
        DamnedCardBehaviour damnedCardBehaviour = _damnedCardsPool.GetPooledObject();
        damnedCardBehaviour.Initialize(damnedDataHolder, false);

        // The scale is set back to one so a reused pooled card does not keep a scale left from
        // earlier use.
        damnedCardBehaviour.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return damnedCardBehaviour;
    }

    /// <summary>
    /// Clearing on disable means the next ShowDamnedCards starts from an emptied container.
    /// </summary>
    private void OnDisable()
    {
        DisableAllListItems();
    }

    private void DisableAllListItems()
    {
        _damnedCardsPool.DisableAll();
        _currentDamnedCards.Clear();
    }
}
