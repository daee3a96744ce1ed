/*
 * Displays one status effect in a StatEffectPanel as an icon with a value counter. Hovering or
 * selecting the item asks the owning panel to show the tooltips of all the character's effects.
 * Leaving or deselecting hides them all, so an item never shows a tooltip of its own.
 */
using System.Text;
using CoreGame.Data.Ability;
using I2.Loc;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Visuals.Icons;

public class StatEffectListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField] private EffectDescription _tooltipDesctription = default;
    [SerializeField] private TMPro.TextMeshProUGUI _counter = default;

    private StatusEffect _statEffect;
    private StatEffectPanel _controller;
    private StringBuilder stringBilder = new StringBuilder();

    public void SetData(StatusEffect statusEffect, StatEffectPanel controller)
    {
        _controller = controller;
        _statEffect = statusEffect;
        
        // The icon is looked up by the effect type's enum name; if none is found, the prefab's
        // sprite stays.
        Sprite icon = AbilityIconsDatabase.GetIcon(statusEffect.Type.ToString());
        if (icon != null)
        {
            gameObject.GetComponent<Image>().sprite = icon;
        }

        _counter.gameObject.SetActive(true);
        _counter.text = statusEffect.Value.ToString();
        // These four types show no counter; for every other type, the value text set above is
        // visible.
        _counter.gameObject.SetActive(statusEffect.Type != CoreGame.Data.Enumerations.StatusEffectType.Stillness &&
                                      statusEffect.Type != CoreGame.Data.Enumerations.StatusEffectType.Encircle &&
                                      statusEffect.Type != CoreGame.Data.Enumerations.StatusEffectType.Panic &&
                                      statusEffect.Type != CoreGame.Data.Enumerations.StatusEffectType.Intimidation);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _controller.ActivateAllStatusEffectTooltips();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _controller.HideAllStatusEffectTooltips();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Selection through keyboard or gamepad navigation reuses the hover handlers, which ignore
        // their event data, so null is passed.
        OnPointerEnter(null);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        OnPointerExit(null);
    }
}
