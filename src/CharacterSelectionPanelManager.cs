using System;
using System.Linq;
using CoreGame.Characters;
using Extensions;
using Tools;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Icons;
using Button = UnityEngine.UI.Button;
using EventSystem = UnityEngine.EventSystems.EventSystem;
#if UNITY_EDITOR
using Debug = Tools.Debug;
#endif

public class CharacterSelectionPanelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainContainer = null;
    [SerializeField]
    private CharacterSelectionPanelRosterManager _characterSelectionPanelRosterManager = null;
    [SerializeField]
    private CharacterSelectionPanelStartingCardsDisplayManager _startingCardsDisplayManager = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI _characterDescriptionText = null;
    [SerializeField]
    private Button _continueButton = null;
    [SerializeField]
    private Button _backButton = null;
    [SerializeField]
    private Button _deckPreviewButton = null;

    [SerializeField]
    private Spine.Unity.SkeletonGraphic _heroPreviewVlad = null;
    [SerializeField]
    private Spine.Unity.SkeletonGraphic _heroPreviewJoanna = null;
    [SerializeField]
    private Spine.Unity.SkeletonGraphic _heroPreviewCortez = null;
    [SerializeField]
    private Image _bg = null;
    [SerializeField]
    private HeroDataHolder[] _veryLockedHeroes = null;
    private GameData                                    _newRunGameData;
    private CoreGame.Data.Characters.Hero _selectedHeroData;

    private UiInputContext _inputContext;

    public event Action OnPanelContinued;
    public event Action OnPanelBackedOut;

    #region Unity methods

    private void Awake()
    {
        _mainContainer.SetActive(false);
    }

    #endregion

    #region Main methods

    public void Initialize(GameData newRunGameData)
    {
        _newRunGameData = newRunGameData;

        _characterSelectionPanelRosterManager.OnHeroSelected += CharacterSelectionPanelRosterManagerOnHeroSelected;
        _continueButton.onClick.AddListener(ContinueButtonOnClicked);
        _backButton.onClick.AddListener(BackButtonOnClicked);

        _characterSelectionPanelRosterManager.Initialize();
        _startingCardsDisplayManager.Initialize();

        SetupHeroPreview(_newRunGameData.CampaignData.Hero);
        SetupBG(_newRunGameData.CampaignData.Hero);

        InputManager.Instance.RegisterKeyUpCallback(SecretCharacterSelectionMethod, KeyCode.KeypadEnter);
    }

    public void Show()
    {
        _mainContainer.SetActive(true);
        _characterSelectionPanelRosterManager.Show();
        ControlsNavigationHelper.SetupControlsHorizontalNavigation(_characterSelectionPanelRosterManager
            .RosterPositionBehaviours.OrderBy(p => p.transform.GetSiblingIndex()).Select(p => p.GetComponent<Button>()));
        RegisterInput();
    }

    public void Hide()
    {
        _mainContainer.SetActive(false);
        UnregisterInput();
    }

    #endregion

    #region Callbacks

    private void CharacterSelectionPanelRosterManagerOnHeroSelected(HeroDataHolder selectedHeroDataHolder)
    {
        _selectedHeroData = selectedHeroDataHolder.Hero;
        var isUnlocked    = CharactersHelper.IsHeroUnlocked(_selectedHeroData);
        PlayerProfileHelper.PlayerMetaProgressionData.MainBaseData.PreviouslySelectedHeroId = _selectedHeroData.Id;
        _startingCardsDisplayManager.ShowCharactersCards(_selectedHeroData);
        _characterDescriptionText.text = _selectedHeroData.DescriptionKey.Translate();
        _continueButton.interactable = isUnlocked;
        SetupHeroPreview(_selectedHeroData);
        SetupBG(_selectedHeroData);
    }

    private void ContinueButtonOnClicked()
    {
        _newRunGameData.CampaignData.SetHero(_selectedHeroData);
        _newRunGameData.CampaignData.SetStartingDamned();
        OnPanelContinued?.Invoke();
    }

    private void BackButtonOnClicked()
    {
        OnPanelBackedOut?.Invoke();
    }

    #endregion

    private void SecretCharacterSelectionMethod()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (_veryLockedHeroes.Select(heroDataHolder => heroDataHolder.HeroId).Any(heroId => heroId.Equals(_selectedHeroData.Id))) return;
            ContinueButtonOnClicked();
        }
    }

    private void SetupHeroPreview(CoreGame.Data.Characters.Hero hero)
    {
        _heroPreviewJoanna.gameObject.SetActive(false);
        _heroPreviewVlad.gameObject.SetActive(false);
        _heroPreviewCortez.gameObject.SetActive(false);
        if (hero.Id == "Virgin")
        {
            _heroPreviewJoanna.gameObject.SetActive(true);
            return;
        }
        if (hero.Id == "VladTepes")
        {
            _heroPreviewVlad.gameObject.SetActive(true);
            return;
        }
        
        _heroPreviewCortez.gameObject.SetActive(true);
    }

    private void SetupBG(CoreGame.Data.Characters.Hero hero)
    {
        if (_bg == null)
        {
            return;
        }

        string id = hero.CharacterDevelopmentScreenIllustrationId;
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        
        var sprite = AbilityIconsDatabase.GetIcon(id);
        if (sprite == null)
        {
            return;
        }
        
        _bg.sprite = sprite;
    }

    #region Input

    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, null);
            _inputContext.RegisterAction(RewiredConsts.Action.Escape, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.UISelectCharacter, null);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
            _inputContext.RegisterInputAction(InputActions.CharacterSelectDeckPreview, _deckPreviewButton.onClick.Invoke);
        }

        _inputContext.FirstToSelect =
            _characterSelectionPanelRosterManager.RosterPositionBehaviours.FirstOrDefault()?.gameObject;
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
    #endregion
}
