/*
 * Shows a row of ability cards, lets the player pick one, and on confirm removes the picked card's
 * id from the current campaign hero before hiding the panel. Show fills the serialized list items
 * from ability ids and hooks their click and hover events. OnDisable unhooks those events and
 * clears both button listeners, while OnEnable re-adds the button listeners and clears the
 * selection. The click handler and the confirm button share two fields, the highlighted item and
 * the id to remove. Both Skip and Confirm deactivate the GameObject, and that deactivation runs
 * the cleanup in OnDisable.
 */
using Assets.Scripts.CoreGame.Data.Ability;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardRemovePanel : MonoBehaviour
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

    private void OnDisable()
    {
        foreach (var listItem in _listItems)
        {
            listItem.OnClick -= OnCardClicked;
            listItem.OnPointerEnter -= OnCardEnter;
            listItem.OnPointerExit -= OnCardExit;
        }
        
        _confirmBtn.onClick.RemoveAllListeners();
        _skipBtn.onClick.RemoveAllListeners();
    }

    private void ConfirmButtonClicked()
    {
        // Confirm does nothing until a card has been clicked, so the panel stays open.
        if (_selectedListItem == null)
        {
            return;
        }
        CoreGame.Data.Characters.Hero hero = GameData.Current.CampaignData.Hero;
        if (_cardToRemove != null)
        {
            hero.RemoveAbilityCardId(_cardToRemove);
        }

        gameObject.SetActive(false);
    }

    private void SkipButtonClicked()
    {
        gameObject.SetActive(false);
    }

    public void Show(string[] cards)
    {
        InitRewars(cards);
    }

    private void InitRewars(string[] cards)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            // Ids beyond the number of list items are ignored: with 5 ids and 3 items, only the
            // first three items are filled.
            if (_listItems.Length > i)
            {
                var listItem = _listItems[i];
                var ability = AbilityDatabase.GetAbilityById(cards[i]);
                listItem.Setup(ability, GameData.Current.CampaignData.Hero);
                listItem.OnClick += OnCardClicked;
                listItem.OnPointerEnter += OnCardEnter;
                listItem.OnPointerExit += OnCardExit;
                listItem.transform.localScale=new Vector3(1f,1f,1f);
            }
        }
    }

    private void OnCardExit(CardLI li)
    {
        li.HideTooltip();
    }

    private void OnCardEnter(CardLI li, Ability ability, Character hero)
    {
        li.ShowTooltip();
    }

    private void OnCardClicked(CardLI li)
    {
        if (_selectedListItem != null)
        {
            // The previously selected card shrinks back to scale 1 before the new one grows to
            // 1.3, so one card looks highlighted at a time.
            _selectedListItem.transform.DOScale(1f, _scaleAnimationDuration);
            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
        }

        _selectedListItem = li;
        _selectedListItem.transform.DOScale(1.3f, _scaleAnimationDuration);
        _cardToRemove = li.Ability.Id;
        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
    }
}
