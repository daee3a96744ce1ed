/*
 * Runs the character development screen. Show opens the container, fills in the hero's stats,
 * opens the skill web, swaps in the hero's background illustration and registers an input context;
 * Hide closes it, rebuilds the campaign hero list, hides the perk panels and unregisters input.
 * The preview flag set by Show decides whether the tutorial appears and whether leaving reports a
 * node exit to the circle map. The back button either hides the screen itself or, when anyone
 * subscribes to OnBackButtonClicked, leaves the decision to them.
 */
using System;
using CoreGame.Characters;
using CoreGame.Data;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Extensions;
using I2.Loc;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Icons;
using ScriptLocalization = I2.Loc.ScriptLocalization;

public class CharacterDevelopmentScreenManager : SingletonMonoBehaviour<CharacterDevelopmentScreenManager>
{
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private TMPro.TextMeshProUGUI _characterNameText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterDescrText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterStrengthText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterDexterityText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterWillText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterDominationText;
    [SerializeField] private TMPro.TextMeshProUGUI _characterCritText;
    [SerializeField] private Button _backButton;

    [SerializeField] private TMPro.TextMeshProUGUI _descriptionText;

    [SerializeField] private ManualTutorialPopupTrigger _characterDevelopmentTutorialTrigger;

    [SerializeField] private SkillWeb _skillWeb;

    [SerializeField] private Image _bgImage;

    [SerializeField] private GameObject _previewModeError;

    public bool IsActive => _mainContainer.activeInHierarchy;
    public bool IsPreview { get; private set; }
    public event Action OnBackButtonClicked;
    private UiInputContext _inputContext;

    /// <summary>
    /// Keeps the screen hidden until Show and wires the back button once.
    /// </summary>
    protected override void Awake()
    {
        _mainContainer.SetActive(false);
        _backButton.onClick.AddListener(BackButtonOnClicked);
    }

    public void Show(bool isPreviewMode)
    {
        // IsPreview is set first because the error banner, the tutorial and Hide all read it.
        IsPreview = isPreviewMode;

        gameObject.SetActive(true);
        _mainContainer.SetActive(true);
        _previewModeError.SetActive(IsPreview);

        UpdateCharacterInformation();

        if (!IsPreview)
        {
            _characterDevelopmentTutorialTrigger.ShowTutorial();
        }

        _skillWeb.OnWindowOpened();

        // An empty or unknown illustration id keeps the current background sprite.
        string illustrationId = GameData.Current.CampaignData.Hero.CharacterDevelopmentScreenIllustrationId;

        if (!string.IsNullOrEmpty(illustrationId))
        {
            Sprite illustration = AbilityIconsDatabase.GetIcon(illustrationId);

            if (illustration != null)
            {
                _bgImage.sprite = illustration;
            }
        }

        // Input is registered last, after the skill web has opened, since the context selects the
        // web's first perk node button.
        RegisterInput();
    }

    public void Hide(bool interactionCompleted)
    {
        CampaignScreenManager.Instance.InitHeroesListItems();
        _mainContainer.SetActive(false);
        PerkCardRewardPanel.Instance.Hide();
        PerkUpgradeCard.Instance.Hide();

        if (!IsPreview)
        {
            // Preview sessions skip the node exit, so closing a preview reports nothing to the
            // circle map.
            CircleMapManager.Instance.HandleNodeExit(interactionCompleted);
        }

        UnregisterInput();
    }

    private void RegisterInput()
    {
        // The context is created on the first Show and reused, so the first-selected node is taken
        // only then; Cancel presses the back button, and the gamepad pause action is registered
        // with no callback passed.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(hideCursor: true, firstToSelect: _skillWeb.FirstToSelect.PerkNodeButton.gameObject);
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    public void UpdateCharacterInformation()
    {
        Hero hero = GameData.Current.CampaignData.Hero;

        _characterNameText.text = hero.Name.Translate();
        _characterDescrText.text = hero.DescriptionKey.Translate();
        // The dexterity label shows the armor cap under the armor caption, and crit chance gets a
        // percent sign; for example, a crit value of 15 displays as the crit caption followed by
        // 15%.
        _characterStrengthText.text = $"{ScriptLocalization.UI.UI_Statistic_Strength} {hero.GetStatValue(StatType.Damage)}";
        _characterDexterityText.text = $"{LocalizationManager.GetTranslation("UI/UI_Stat_Armor")} {hero.ArmorCap}";
        _characterWillText.text = $"{ScriptLocalization.UI.UI_Statistic_Will} {hero.GetStatValue(StatType.Will)}";
        _characterDominationText.text = $"{ScriptLocalization.UI.UI_Statistic_Domination} {hero.GetStatValue(StatType.Domination)}";
        _characterCritText.text = $"{ScriptLocalization.UI.UI_Statistic_Crit} {hero.GetStatValue(StatType.CrytChance)}%";
    }

    private void BackButtonOnClicked()
    {
        // With no subscribers the screen closes itself as an uncompleted interaction; otherwise
        // Hide is not called here and the subscribers decide.
        if (OnBackButtonClicked == null)
        {
            Hide(interactionCompleted: false);
        }
        else
        {
            OnBackButtonClicked?.Invoke();
        }
    }

    public void ShowDescription(string text)
    {
        // The text object is made visible here, and HideDescription deactivates it again.
        _descriptionText.gameObject.SetActive(true);
        _descriptionText.text = text;
    }

    public void HideDescription()
    {
        _descriptionText.gameObject.SetActive(false);
    }
}
