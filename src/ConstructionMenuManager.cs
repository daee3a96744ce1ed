/*
 * Runs the construction menu, whose building nodes are found under a container. Start gathers the
 * nodes, maps each building data holder to its node, hooks their events, sets up explicit
 * navigation and an input context, and refreshes every node; resource changes refresh them again.
 * A node's selection, or a city-view pick of a mapped building, is re-raised as
 * OnBuildingSelected. A toggle button or the Cancel action slides the menu container off screen or
 * back, with a tween whose length scales with the distance left to travel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Buildings;
using DG.Tweening;
using Extensions;
using Tools;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class ConstructionMenuManager : MonoBehaviour
{
    public event Action<BuildingNodeBehaviour> OnBuildingSelected;
    public event Action OnConstructionMenuUpdated;
    public event Action OnMenuHidden;
    public event Action OnMenuShown;

    public bool MenuOutsideScreen => _menuOutsideScreen;

    [SerializeField]
    private GameObject _mainContainer;

    [SerializeField]
    private GameObject _buildingsNodesContainer;

    [SerializeField]
    private Button _menuToggleButton;
    
    [SerializeField]
    private Image _toggleMenuImage;

    [SerializeField]
    private Sprite _hideMenuButtonSprite;
    
    [SerializeField]
    private Sprite _showMenuButtonSprite;
    
    [SerializeField]
    private float _visibilityToggleTime = 1f;

    private UiInputContext _inputContext;

    private BuildingNodeBehaviour[] _buildingNodeBehaviours;

    /// <summary>
    /// Filled in Start; a holder with no node stays unmapped, so SelectBuildingFromCityView ignores
    /// it.
    /// </summary>
    private Dictionary<BuildingDataHolder, BuildingNodeBehaviour> _buildingDataHoldersWithBuildingNodeBehaviours = new Dictionary<BuildingDataHolder, BuildingNodeBehaviour>();

    private ScrollRect _scrollRect;

    [SerializeField]
    private float _originalMenuPositionX;

    [SerializeField]
    private float _targetMenuOffScreenPositionX;

    /// <summary>
    /// Starts false, so the menu begins on screen.
    /// </summary>
    private bool _menuOutsideScreen;

    private void Awake()
    {
        _mainContainer.SetActive(true);
        
        PlayerProfileHelper.PlayerMetaProgressionData.OnResourcesChanged += PlayerMetaProgressionDataOnResourcesChanged;

        _menuToggleButton.onClick.AddListener(MenuToggleButtonOnClicked);
    }

    private void Start()
    {
        _buildingNodeBehaviours = _buildingsNodesContainer.GetComponentsInChildren<BuildingNodeBehaviour>();
        _buildingDataHoldersWithBuildingNodeBehaviours.Clear();

        // The serialized value is overwritten with 90 percent of the negated off-screen X; for
        // example an off-screen X of -800 gives an on-screen X of 720.
        _originalMenuPositionX = -(_targetMenuOffScreenPositionX) * 0.9f;
        
        _toggleMenuImage.overrideSprite = _menuOutsideScreen ? _showMenuButtonSprite : _hideMenuButtonSprite;

        foreach (var buildingNodeBehaviour in _buildingNodeBehaviours)
        {
            _buildingDataHoldersWithBuildingNodeBehaviours[buildingNodeBehaviour.BuildingDataHolder] = buildingNodeBehaviour;
            buildingNodeBehaviour.OnHighlighted += BuildingNodeBehaviourOnHighlighted;
            buildingNodeBehaviour.OnSelected += BuildingNodeBehaviourOnSelected;
        }

        _scrollRect = GetComponentInChildren<ScrollRect>();

        if (_inputContext == null)
        {
            // The context is created once, with the first node's propagator as its starting
            // object, so at least one node must exist. Go-to-character-select and Pause are
            // registered with no handler, and Cancel toggles the menu.
            _inputContext = new UiInputContext(true, _buildingNodeBehaviours[0].EventsPropagator.gameObject, 9);
            _inputContext.RegisterInputAction(InputActions.UIGoToCharacterSelectAction, null);
            _inputContext.RegisterInputAction(InputActions.Pause, null);
            _inputContext.RegisterInputAction(InputActions.Cancel, MenuToggleButtonOnClicked);
        }

        SetupNavigation();

        // Registration is deferred to the next frame instead of running inside Start.
        CoroutinesHelper.SheduleActionForNextFrame(RegisterInputContext);

        UpdateBuildingsNodes();
    }

    private void SetupNavigation()
    {
        var buildingsNodes = _buildingNodeBehaviours
            .Where(n => n != null)
            .Select(n => n.EventsPropagator.GetComponent<Selectable>());
 
        var selectablesList = new System.Collections.Generic.List<Selectable>();

        selectablesList.AddRange(buildingsNodes);

        // The layout and canvases are rebuilt first so the navigation helper works on current
        // positions.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();

        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectablesList);
    }

    private void RegisterInputContext()
    {
        UiInputListener.RegisterContext(_inputContext);
    }

    public void HideMenu()
    {
        _mainContainer.SetActive(false);
    }

    public void UpdateBuildingsNodes()
    {
        // Re-activating the container here reverses HideMenu.
        _mainContainer.SetActive(true);
        
        foreach (var buildingNodeBehaviour in _buildingNodeBehaviours)
        {
            buildingNodeBehaviour.UpdateRequirements();
        }

        OnConstructionMenuUpdated?.Invoke();
    }

    public void SelectBuildingFromCityView(NadirBuildingManager nadirBuildingManager)
    {
        var buildingDataHolder = nadirBuildingManager.ConnectedBuildingDataHolder;
        // Only buildings that have a node in this menu raise the event.
        if (_buildingDataHoldersWithBuildingNodeBehaviours.TryGetValue(buildingDataHolder, out var buildingNodeBehaviour))
        {
            OnBuildingSelected?.Invoke(buildingNodeBehaviour);
        }
    }

    private void PlayerMetaProgressionDataOnResourcesChanged(PlayerMetaProgressionData playerMetaProgressionData)
    {
        UpdateBuildingsNodes();
    }
    
    private void MenuToggleButtonOnClicked()
    {
        // The branch reads the flag before it flips: when it is false the menu is slid out, and the
        // flag is then inverted.
        if (!_menuOutsideScreen)
            SlideMenuOffScreen(_visibilityToggleTime);
        else
            RestoreMenuFromScreen(_visibilityToggleTime);
        
        _menuOutsideScreen = !_menuOutsideScreen;
        _toggleMenuImage.overrideSprite = _menuOutsideScreen ? _showMenuButtonSprite : _hideMenuButtonSprite;
    }

    private void BuildingNodeBehaviourOnHighlighted(BuildingNodeBehaviour buildingNodeBehaviour)
    {
        if (InputHelper.IsGamepadMode())
            _scrollRect.ScrollToChild(buildingNodeBehaviour.transform, 100);
    }

    private void BuildingNodeBehaviourOnSelected(BuildingNodeBehaviour buildingNodeBehaviour)
    {
        OnBuildingSelected?.Invoke(buildingNodeBehaviour);
    }
    
    private void SlideMenuOffScreen(float animationTime)
    {
        // InverseLerp gives how far the container already is toward the off-screen X, and the
        // tween time shrinks in proportion; for example with a time of 1 and the container halfway
        // there, the tween runs 0.5.
        var positionLerpPoint = FloatInterpolations.InverseLerp(_originalMenuPositionX, _targetMenuOffScreenPositionX, _mainContainer.transform.position.x);
        var newAnimationTime = animationTime * (1 - positionLerpPoint);
        
        // Any running tween is killed first, so a quick second toggle starts from the container's
        // current position.
        _mainContainer.transform.DOKill();
        _mainContainer.transform.DOLocalMoveX(_targetMenuOffScreenPositionX, newAnimationTime).SetEase(Ease.InOutCubic);
        
        // OnMenuHidden fires as the slide starts, while OnMenuShown fires only when the restore
        // tween completes.
        OnMenuHidden?.Invoke();
    }

    private void RestoreMenuFromScreen(float animationTime)
    {
        var positionLerpPoint = FloatInterpolations.InverseLerp(_targetMenuOffScreenPositionX, _originalMenuPositionX, _mainContainer.transform.position.x);
        var newAnimationTime = animationTime * (1 - positionLerpPoint);
        
        _mainContainer.transform.DOKill();
        _mainContainer.transform.DOLocalMoveX(_originalMenuPositionX, newAnimationTime).SetEase(Ease.InOutCubic).OnComplete(() => OnMenuShown?.Invoke());
    }

    private void OnDestroy()
    {
        PlayerProfileHelper.PlayerMetaProgressionData.OnResourcesChanged -= PlayerMetaProgressionDataOnResourcesChanged;
    }
}
