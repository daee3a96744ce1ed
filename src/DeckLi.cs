/*
 * Wraps a CardLI as a deck list entry with an equipped or unequipped label and re-raises its
 * events. Setup fills the card, subscribes to its click and reads the hero's equipped state;
 * clicks come back through the card and are forwarded with this entry, while enter and exit come
 * from this object's own pointer handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using System;
using Tools;

public class DeckLi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CardLI _cardLIPref;
    [SerializeField]
    private TextMeshProUGUI _equipIndicator;

    public Action<CardLI> OnPointerEnter;
    public Action OnPointerExit;
    public Action<DeckLi> OnClick;

    private Ability _ability;
    private Hero _owner;
    /// <summary>
    /// Local copy of the equipped state, set in Setup and flipped by ToggleEquipIndicator; the hero
    /// is never updated from it.
    /// </summary>
    private bool isEquip;

    public CardLI GetCardLi { get { return _cardLIPref; } }

    public void Setup(Ability ability, Hero owner)
    {
        _ability = ability;
        _cardLIPref.Setup(ability, owner, null);
        _cardLIPref.OnClick += OnPointerClicked;
        isEquip = owner.IsAbilityEquipped(ability.Id);
        if (isEquip)
            _equipIndicator.text = LocalizationManager.GetTranslation("UI/UI_Equipped");
        else
            _equipIndicator.text = LocalizationManager.GetTranslation("UI/UI_Unequipped");
    }

    /// <summary>
    /// Flips only the flag and the label text; the hero's equipped abilities are left untouched.
    /// </summary>
    public void ToggleEquipIndicator()
    {
        if (isEquip)
        {
            isEquip = false;
            _equipIndicator.text = LocalizationManager.GetTranslation("UI/UI_Unequipped");
        }
        else
        {
            isEquip = true;
            _equipIndicator.text = LocalizationManager.GetTranslation("UI/UI_Equipped");
        }
    }

    private void OnPointerClicked(CardLI obj)
    {
        OnClick?.Invoke(this);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        OnPointerExit?.Invoke();
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEnter?.Invoke(_cardLIPref);
    }

    private void OnDisable()
    {
        // Removes the subscription made in Setup; after re-enabling, Setup must run again for
        // clicks to be forwarded.
        _cardLIPref.OnClick -= OnPointerClicked;
    }
}
