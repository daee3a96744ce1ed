/*
 * Runs a tabbed set of character screens (deck preview, damned, unlocked abilities and character
 * development) inside one shared container. Tab clicks and OpenCharDevelopmentScreen call
 * HideScreens first. HideScreens hides the container and every screen, re-enables the tabs and
 * frees the camera. A Show method then activates the container, shows one screen, disables that
 * screen's own tab and locks camera movement. Back events from each screen close everything, and
 * tab input polled in Update steps between screens. Campaign events for damned being added or
 * removed decide whether the damned tab exists at all.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using CoreGame.Data;
using CoreGame.Data.Characters;

public class CharacterScreensManager : MonoBehaviour
{
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private Button _deckPreviewTabButton;
    [SerializeField] private Button _unlockedAbilitiesPreviewTabButton;
    [SerializeField] private Button _damnedTabButton;
    [SerializeField] private Button _characterDevelopmentTabButton;
    [SerializeField] private DeckPreviewManager _deckPreviewManager;
    [SerializeField] private UnlockedAbilitiesPreviewManager _unlockedAbilitiesPreviewManager;
    [SerializeField] private DamnedScreenManager _damnedScreenManager;
    [SerializeField] private CharacterDevelopmentScreenManager _characterDevelopmentScreenManager;
    [SerializeField] private DeckInputController _deckInputController;
    [SerializeField] private CharacterDevelopmentScreenInputController _characterDevelopmentScreenInputController;

    /// <summary>
    /// True only while the container and all its parents are active, so a hidden parent also reads
    /// as inactive.
    /// </summary>
    public bool IsActive => _mainContainer.activeInHierarchy;

    #region MonoBehaviour Callbacks
    
    /// <summary>
    /// Keeps the container hidden and wires the tab buttons, each screen's back event and the
    /// campaign damned events. It then sets damned tab visibility from the hero's current list.
    /// </summary>
    private void Start()
    {
        _mainContainer.SetActive(false);
        
        _deckPreviewTabButton.onClick.AddListener(DeckPreviewButtonOnClicked);
        _damnedTabButton.onClick.AddListener(DamnedButtonOnClicked);
        _unlockedAbilitiesPreviewTabButton.onClick.AddListener(AbilitiesPreviewButtonClicked);
        _characterDevelopmentTabButton.onClick.AddListener(CharacterDevelopmentButtonOnClicked);
        
        _deckPreviewManager.OnBackButtonClicked += DeckPreviewManagerOnBackButtonClicked;
        _damnedScreenManager.OnBackButtonClicked += DamnedScreenManagerOnBackButtonClicked;
        _characterDevelopmentScreenManager.OnBackButtonClicked += CharacterDevelopmentScreenManagerOnBackButtonClicked;
        _unlockedAbilitiesPreviewManager.OnBackButtonClicked += AbilitiesPreviewScreenManagerOnBackButtonClicked;

        // Campaign data is read from GameData.Current here, so it has to exist by the time Start
        // runs.
        GameData.Current.CampaignData.OnHeroDamnedAdded += OnHeroDamnedAdded;
        GameData.Current.CampaignData.OnHeroDamnedRemoved += OnHeroDamnedRemoved;

        _mainContainer.SetActive(false);

        ManageDamnedScreenAccessibility();
    }

    private void AbilitiesPreviewScreenManagerOnBackButtonClicked()
    {
        HideScreens();
    }

    /// <summary>
    /// Does the hide-and-show inline instead of through a separate Show method, and is the target
    /// used when tab stepping moves to abilities.
    /// </summary>
    private void AbilitiesPreviewButtonClicked()
    {
        HideScreens();
        
        _mainContainer.SetActive(true);
        _unlockedAbilitiesPreviewManager.Show(ScriptLocalization.UI.UI_AbilitiesPreview_Header);

        // Disabling the open screen's tab marks it as current and stops a second click from
        // reopening it; the other three tabs are re-enabled.
        _unlockedAbilitiesPreviewTabButton.interactable = false;
        _damnedTabButton.interactable = true;
        _characterDevelopmentTabButton.interactable = true;
        _deckPreviewTabButton.interactable = true;
        
        // Camera movement stays locked while any screen is open and is only restored in
        // HideScreens.
        SimpleFloorCameraController.Instance.AllowedCameraMovement = false;
    }

    /// <summary>
    /// Builds the deck by resolving each of the hero's stored card ids through DoubleCardDatabase.
    /// Ids with no matching card are dropped, so 10 stored ids with 2 unknown show 8 cards. Other
    /// screens are not hidden here, so the tab handler calls HideScreens before this.
    /// </summary>
    public void ShowDeckPreviewScreen()
    {
        _mainContainer.SetActive(true);
        
        var hero = GameData.Current.CampaignData.Hero;
        var doubleCardsList = new List<DoubleCard>();

        for (int i = 0; i < hero.DoubeCards.Count; i++)
        {
            var card = DoubleCardDatabase.GetDoubleCard(hero.DoubeCards[i]);
            
            if(card != null)
                doubleCardsList.Add(card);
        }
        
        _deckPreviewManager.Show(ScriptLocalization.UI.UI_Deck, doubleCardsList, true);

        _deckPreviewTabButton.interactable = false;
        _damnedTabButton.interactable = true;
        _characterDevelopmentTabButton.interactable = true;
        _unlockedAbilitiesPreviewTabButton.interactable = true;
        
        SimpleFloorCameraController.Instance.AllowedCameraMovement = false;
    }

    public void ShowDamnedScreen()
    {
        _mainContainer.SetActive(true);
        
        _damnedScreenManager.Show();

        _deckPreviewTabButton.interactable = true;
        _damnedTabButton.interactable = false;
        _characterDevelopmentTabButton.interactable = true;
        _unlockedAbilitiesPreviewTabButton.interactable = true;
        
        SimpleFloorCameraController.Instance.AllowedCameraMovement = false;
    }

    /// <summary>
    /// In preview mode the deck and damned tabs stay clickable. Otherwise only the abilities tab is
    /// left enabled. The development tab itself is always disabled while its screen is open.
    /// </summary>
    public void ShowCharacterDevelopmentScreen(bool isPreviewMode)
    {
        _mainContainer.SetActive(true);
        
        _characterDevelopmentScreenManager.Show(isPreviewMode);
        
        _unlockedAbilitiesPreviewTabButton.interactable = true;
        _deckPreviewTabButton.interactable = isPreviewMode;
        _damnedTabButton.interactable = isPreviewMode;
        _characterDevelopmentTabButton.interactable = false;
        
        SimpleFloorCameraController.Instance.AllowedCameraMovement = false;
    }

    /// <summary>
    /// Leaves the abilities tab untouched, unlike EnableTopButtons, which sets all four.
    /// </summary>
    public void DisableTopButtons()
    {
        _deckPreviewTabButton.interactable = false;
        _damnedTabButton.interactable = false;
        _characterDevelopmentTabButton.interactable = false;
    }

    /// <summary>
    /// Polled every frame even while hidden; the step methods only act when one of the screens
    /// reports itself active. Previous wins if both actions fire in the same frame.
    /// </summary>
    public void Update()
    {
        if (InputActions.UIPreviousTab.WasPressed())
        {
            SelectPreviousScreen();
        }
        else if (InputActions.UINextTab.WasPressed())
        {
            SelectNextScreen();
        }
    }

    /// <summary>
    /// Cycles deck, then damned, then abilities, then back to deck. From deck, damned is skipped
    /// when its tab is disabled or hidden, and abilities is used if that tab is enabled. While
    /// character development is open no branch matches and nothing changes.
    /// </summary>
    private void SelectNextScreen()
    {
        if (_deckPreviewManager.IsActive)
        {
            if (_damnedTabButton.interactable && _damnedTabButton.gameObject.activeInHierarchy)
            {
                DamnedButtonOnClicked();
            }
            else if (_unlockedAbilitiesPreviewTabButton.interactable)
            {
                AbilitiesPreviewButtonClicked();
            }
        }
        else if (_damnedScreenManager.IsActive)
        {
            AbilitiesPreviewButtonClicked();
        }
        else if (_unlockedAbilitiesPreviewManager.IsActive)
        {
            DeckPreviewButtonOnClicked();
        }
    }

    /// <summary>
    /// Reverse cycle: deck goes to abilities, damned to deck, and abilities to damned. Damned is
    /// skipped by the same tab checks as in SelectNextScreen.
    /// </summary>
    private void SelectPreviousScreen()
    {
        if (_deckPreviewManager.IsActive)
        {
            AbilitiesPreviewButtonClicked();
        }
        else if (_damnedScreenManager.IsActive)
        {
            DeckPreviewButtonOnClicked();
        }
        else if (_unlockedAbilitiesPreviewManager.IsActive)
        {
            if (_damnedTabButton.interactable && _damnedTabButton.gameObject.activeInHierarchy)
            {
                DamnedButtonOnClicked();
            }
            else if (_deckPreviewTabButton.interactable)
            {
                DeckPreviewButtonOnClicked();
            }
        }
    }

    public void EnableTopButtons()
    {
        _deckPreviewTabButton.interactable = true;
        _damnedTabButton.interactable = true;
        _characterDevelopmentTabButton.interactable = true;
        _unlockedAbilitiesPreviewTabButton.interactable = true;
    }

    /// <summary>
    /// Returns everything to the closed state; tab handlers call this before showing a screen, so
    /// they leave only one screen open at a time.
    /// </summary>
    public void HideScreens()
    {
        _mainContainer.SetActive(false);

        _deckPreviewManager.Hide();
        _damnedScreenManager.Hide();
        _characterDevelopmentScreenManager.Hide(true);
        _unlockedAbilitiesPreviewManager.Hide();

        EnableTopButtons();
        
        SimpleFloorCameraController.Instance.AllowedCameraMovement = true;
    }

    /// <summary>
    /// The damned tab shows only if the hero holds at least one non-null damned, so a list of
    /// [null, null] hides it. A hidden tab object also makes tab stepping skip the damned screen.
    /// </summary>
    private void ManageDamnedScreenAccessibility()
    {
        bool hasDamned = GameData.Current.CampaignData.Hero.AllDamned.Any(damned => damned != null);
        _damnedTabButton.gameObject.SetActive(hasDamned);
    }
    

    #endregion MonoBehaviour Callbacks

    #region Event Listeners
    
    private void DeckPreviewButtonOnClicked()
    {
        HideScreens();
        ShowDeckPreviewScreen();
    }
    
    private void DamnedButtonOnClicked()
    {
        HideScreens();
        ShowDamnedScreen();
    }

    /// <summary>
    /// Editor context-menu entry that opens character development outside preview mode, with the
    /// deck and damned tabs locked.
    /// </summary>
    [ContextMenu("Open char development")]
    private void OpenCharacterDevelopmentDebug()
    {
        HideScreens();
        ShowCharacterDevelopmentScreen(false);
    }

    public void OpenCharDevelopmentScreen(bool isPreviewMode)
    {
        HideScreens();
        ShowCharacterDevelopmentScreen(isPreviewMode);
    }
    
    /// <summary>
    /// The tab button always opens character development in preview mode, keeping the deck and
    /// damned tabs usable.
    /// </summary>
    private void CharacterDevelopmentButtonOnClicked()
    {
        OpenCharDevelopmentScreen(true);
    }

    private void DeckPreviewManagerOnBackButtonClicked()
    {
        HideScreens();
    }
    
    private void DamnedScreenManagerOnBackButtonClicked()
    {
        HideScreens();
    }
    
    private void CharacterDevelopmentScreenManagerOnBackButtonClicked()
    {
        HideScreens();
    }

    /// <summary>
    /// The id is not used; visibility is recomputed from the whole damned list each time.
    /// </summary>
    private void OnHeroDamnedAdded(string damnedId)
    {
        ManageDamnedScreenAccessibility();
    }
    
    private void OnHeroDamnedRemoved(string damnedId)
    {
        ManageDamnedScreenAccessibility();
    }
    
    /// <summary>
    /// The null checks cover teardown when campaign data is already gone. Unsubscribing stops the
    /// campaign from calling into a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (GameData.Current?.CampaignData != null)
        {
            GameData.Current.CampaignData.OnHeroDamnedAdded -= OnHeroDamnedAdded;
            GameData.Current.CampaignData.OnHeroDamnedRemoved -= OnHeroDamnedRemoved;
        }
    }

    #endregion Event Listeners
}
