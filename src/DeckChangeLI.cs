/*
 * A deck entry showing one double card, drawn with the campaign hero. It reports edit requests
 * with the card id and remove requests with the entry itself. Button listeners are attached on
 * enable and detached on disable, so repeated toggling does not stack them.
 */
using System;
using CoreGame.Data;
using CoreGame.Data.Characters;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class DeckChangeLI : MonoBehaviour
{
    [SerializeField] private CardLI _card;
    [SerializeField] private Button _editButton;
    [SerializeField] private ButtonInteractableHandler _removeButton;

    private string _doubleCardId;

    public event Action<string> EditedCard;
    public event Action<DeckChangeLI> RemovedCard;
    public event Action OnRemoveButtonEnter;
    public event Action OnRemoveButtonExit;
    public event Action<DeckChangeLI> OnEditButtonSelect;

    public Button EditButton => _editButton;
    public Button RemoveButton => _removeButton.Button;
    
    private CampaignData _campaignData => GameData.Current.CampaignData;

    public string DoubleCardId => _doubleCardId;

    private void Awake()
    {
        // Selecting the edit button raises OnEditButtonSelect with this entry.
        var eventsPropagator = _editButton?.GetOrAddComponent<UiEventsPropagator>();
        if (eventsPropagator != null)
        {
            eventsPropagator.OnSelected += OnEditButtonSelected;
        }
    }

    private void OnEditButtonSelected(GameObject obj)
    {
        OnEditButtonSelect?.Invoke(this);
    }

    private void OnEnable()
    {
        _editButton?.onClick.AddListener(EditCard);
        _removeButton.Button.onClick.AddListener(RemoveCard);
        _removeButton.OnExit += RemoveButtonOnExit;
        _removeButton.OnEnter += RemoveButtonOnEnter;
    }
    
    private void RemoveButtonOnExit() => OnRemoveButtonExit?.Invoke();

    private void RemoveButtonOnEnter() => OnRemoveButtonEnter?.Invoke();


    /// <summary>
    /// Only stores the id and redraws the card. The buttons keep their existing listeners.
    /// </summary>
    public void Setup(string doubleCardId)
    {
        _doubleCardId = doubleCardId;
        var hero = _campaignData.Hero;
        var doubleCardData = DoubleCardDatabase.GetDoubleCard(doubleCardId);
        _card.Setup(doubleCardData, hero);
    }

    public void SetInteractableStateRemoveButton(bool state)
    {
        _removeButton.Button.interactable = state;
    }

    private void EditCard()
    {
        EditedCard?.Invoke(DoubleCardId);
    }

    private void RemoveCard()
    {
        RemovedCard?.Invoke(this);
    }

    private void OnDisable()
    {
        _editButton?.onClick.RemoveAllListeners();
        _removeButton.Button.onClick.RemoveAllListeners();
        _removeButton.OnExit -= RemoveButtonOnExit;
        _removeButton.OnEnter -= RemoveButtonOnEnter;
        // Drops every OnEditButtonSelect subscriber, so owners must subscribe again after the
        // entry is re-enabled.
        OnEditButtonSelect = null;
    }
}
