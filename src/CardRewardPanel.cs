/*
 * Shows a set of reward cards and lets the player pick one. On confirm, the picked ability is
 * added to the campaign hero's unlocked abilities, the optional id passed to Show is removed from
 * the hero, and the panel hides. Show fills the list items and hooks their events, and OnDisable
 * unhooks them and clears the button listeners. OnEnable re-adds the listeners and clears both the
 * selection and the pending removal, so Show has to run after the panel is enabled for the removal
 * id to survive. Skip hides the panel without adding or removing anything.
 */
using Assets.Scripts.CoreGame.Data.Ability;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardRewardPanel : MonoBehaviour
{
    [SerializeField] private CardLI[] _listItems;
    [SerializeField] private Button _confirmBtn;
    [SerializeField] private Button _skipBtn;
    [SerializeField] private float _scaleAnimationDuration;

    private CardLI _selectedListItem;
    private string _cardToRemove;

    public bool IsActive => gameObject.activeInHierarchy;

    private void OnEnable()
    {
        _confirmBtn.onClick.AddListener(ConfirmButtonClicked);
        _skipBtn.onClick.AddListener(SkipButtonClicked);

        _selectedListItem = null;
        _cardToRemove = null;
    }

    private void SkipButtonClicked()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        foreach (var listItem in _listItems)
        {
            listItem.OnClick -= OnRewardClicked;
            listItem.OnPointerEnter -= OnRewardEnter;
            listItem.OnPointerExit -= OnRewardExit;
        }
        
        _confirmBtn.onClick.RemoveAllListeners();
        _skipBtn.onClick.RemoveAllListeners();
    }

    private void ConfirmButtonClicked()
    {
        // If no card has been clicked, the confirm click is ignored and nothing is added or
        // removed.
        if (_selectedListItem == null)
        {
            return;
        }
        CoreGame.Data.Characters.Hero hero = GameData.Current.CampaignData.Hero;
        // The reward is added before the removal runs, and the removal id comes from Show rather
        // than from the clicked card.
        hero.AddUnlockedAbilities(true,_selectedListItem.Ability.Id);
        if (_cardToRemove != null)
        {
            hero.RemoveAbilityCardId(_cardToRemove);
        }

        gameObject.SetActive(false);
    }
    public void Show(string[] cards, string cardToRemove = null)
    {
        InitRewars(cards);
        // With the null default, confirming only adds the reward and removes nothing.
        _cardToRemove = cardToRemove;
    }

    private void InitRewars(string[] cards)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            if (_listItems.Length > i)
            {
                var listItem = _listItems[i];
                var ability = AbilityDatabase.GetAbilityById(cards[i]);
                listItem.Setup(ability, GameData.Current.CampaignData.Hero);
                listItem.OnClick += OnRewardClicked;
                listItem.OnPointerEnter += OnRewardEnter;
                listItem.OnPointerExit += OnRewardExit;
                listItem.transform.localScale=new Vector3(1f,1f,1f);
            }
        }
    }

    private void OnRewardExit(CardLI li)
    {
        li.HideTooltip();
    }

    private void OnRewardEnter(CardLI li, Ability ability, Character hero)
    {
        li.ShowTooltip();
    }

    private void OnRewardClicked(CardLI li)
    {
        if (_selectedListItem != null)
        {
            _selectedListItem.transform.DOScale(1f, _scaleAnimationDuration);
            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
        }

        // Selecting a card here only marks it to be added and leaves _cardToRemove as Show set it.
        _selectedListItem = li;
        _selectedListItem.transform.DOScale(1.3f, _scaleAnimationDuration);
        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
    }
}
