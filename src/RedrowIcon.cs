/*
 * Shows a card tooltip for the stored redraw ability while the pointer is over this icon. The card
 * is set up again against the current enemy on every enter.
 */
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RedrowIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private CardLI _tooltip;
    private Ability _redrawAbility;
    private BattleData _battleData => GameData.Current.BattleData;

    public void Setup(Ability redrawAbility)
    {
        _redrawAbility = redrawAbility;
        // The tooltip card stays hidden until the first pointer enter.
        _tooltip.gameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _tooltip.gameObject.SetActive(true);
        _tooltip.Setup(_redrawAbility, _battleData.CurrentEnemy, null);
        _tooltip.ShowTooltip();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _tooltip.HideTooltip();
        // Hides the tooltip first and then deactivates the object, reversing the order used on
        // enter.
        _tooltip.gameObject.SetActive(false);
    }
}
