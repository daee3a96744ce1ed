/*
 * Manages one collapsible category of building construction cards. A header click or submit
 * toggles between expanded and contracted, and cards are drawn from a pool, one per stored
 * building data entry, only while expanded. SetupCategory stores the data and the ignore flag that
 * ExpandCategory later reuses, so it must run before the header is first used to expand. Card
 * selection and highlight events are re-raised as category events, and expanding and contracting
 * raise their own events for the owner.
 */
using System;
using System.Collections.Generic;
using Buildings;
using Tools.Pooling;
using UnityEngine;

public class BuildingsListCategoryManager : MonoBehaviour
{
    public bool IsExpanded { get; private set; }
    public UiEventsPropagator EventsPropagator => _headerUiEventsPropagator;
    /// <summary>
    /// Yields the pool's active cards.
    /// </summary>
    public IEnumerable<BuildingConstructionCard> BuildingConstructionCards => _buildingConstructionCardsPool.ActiveObjects;

    public event Action<BuildingsListCategoryManager> OnCategoryExpanded;
    public event Action<BuildingsListCategoryManager> OnCategoryContracted;
    public event Action<BuildingConstructionCard> OnBuildingConstructionCardSelected;
    public event Action<BuildingConstructionCard> OnBuildingConstructionCardHighlighted;

    [SerializeField]
    private UiEventsPropagator _headerUiEventsPropagator;

    [SerializeField]
    private Transform _categoryContainer;

    [SerializeField]
    private BuildingConstructionCard _buildingConstructionCardPrefab;

    [SerializeField]
    private GameObject _categoryExpandedIcon;

    [SerializeField]
    private GameObject _categoryContractedIcon;

    private ObjectPool<BuildingConstructionCard> _buildingConstructionCardsPool;
    private BuildingData[] _buildingsData;
    private bool _ignoreCostAndRequirements;

    private void Awake()
    {
        // The pool is created here, so SetupCategory and the other public methods rely on Awake
        // having run first.
        _buildingConstructionCardsPool = new ObjectPool<BuildingConstructionCard>(_buildingConstructionCardPrefab, _categoryContainer);
        _headerUiEventsPropagator.OnPointerClicked += HeaderUiEventsPropagatorOnPointerClicked;
        _headerUiEventsPropagator.OnSubmitted += HeaderUiEventsPropagatorOnPointerClicked;

        // IsExpanded is false until SetupCategory or ExpandCategory runs, so the contracted icon
        // shows first.
        _categoryExpandedIcon.SetActive(IsExpanded);
        _categoryContractedIcon.SetActive(!IsExpanded);
    }

    public void SetupCategory(BuildingData[] buildingsData, bool ignoreCostAndRequirements, bool expanded)
    {
        _buildingsData = buildingsData;
        _ignoreCostAndRequirements = ignoreCostAndRequirements;
        IsExpanded = expanded;

        // Every card goes back to the pool before any are created, so repeated calls rebuild the
        // list; with expanded false the category ends up with no cards.
        _buildingConstructionCardsPool.DisableAll();
        if (expanded)
        {
            foreach (var buildingData in _buildingsData)
            {
                CreateBuildingConstructionCard(buildingData, _ignoreCostAndRequirements);
            }
        }

        _categoryExpandedIcon.SetActive(IsExpanded);
        _categoryContractedIcon.SetActive(!IsExpanded);
    }

    public void ExpandCategory()
    {
        if (IsExpanded)
            return;

        IsExpanded = true;
        // Re-runs setup with the stored data and flag; IsExpanded is set first so the call takes
        // its expanded branch and creates the cards before the event fires.
        SetupCategory(_buildingsData, _ignoreCostAndRequirements, IsExpanded);

        _categoryExpandedIcon.SetActive(IsExpanded);
        _categoryContractedIcon.SetActive(!IsExpanded);

        OnCategoryExpanded?.Invoke(this);
    }

    public void ContractCategory()
    {
        if (!IsExpanded)
            return;

        IsExpanded = false;
        // Cards are only disabled; the stored data stays so a later expand can rebuild them.
        _buildingConstructionCardsPool.DisableAll();

        _categoryExpandedIcon.SetActive(IsExpanded);
        _categoryContractedIcon.SetActive(!IsExpanded);

        OnCategoryContracted?.Invoke(this);
    }

    private void HeaderUiEventsPropagatorOnPointerClicked(GameObject headerUiEventsPropagator)
    {
        // The header acts as a toggle, choosing by the current expanded state.
        if (IsExpanded)
        {
            ContractCategory();
        }
        else
        {
            ExpandCategory();
        }
    }

    private void BuildingConstructionCardOnSelected(BuildingConstructionCard buildingConstructionCard)
    {
        OnBuildingConstructionCardSelected?.Invoke(buildingConstructionCard);
    }
    
    private void BuildingConstructionCardOnHiglighted(BuildingConstructionCard buildingConstructionCard)
    {
        OnBuildingConstructionCardHighlighted?.Invoke(buildingConstructionCard);
    }

    private BuildingConstructionCard CreateBuildingConstructionCard(BuildingData buildingData, bool ignoreCostAndRequirements)
    {
        // Takes a card from the pool, initializes it with the data and flag, and hooks its
        // selection and highlight events to the forwarding handlers.
        var buildingConstructionCard = _buildingConstructionCardsPool.GetPooledObject();
        buildingConstructionCard.Initialize(buildingData, ignoreCostAndRequirements);
        buildingConstructionCard.OnSelected += BuildingConstructionCardOnSelected;
        buildingConstructionCard.OnHighlighted += BuildingConstructionCardOnHiglighted;
        return buildingConstructionCard;
    }
}
