/*
 * Shows a single card and a skill tooltip next to a given world position. ShowCard converts the
 * position to a screen point with _camera, then back to a world point on the container's plane. It
 * then initializes the card, offsets the container and the card from that point, and opens the
 * tooltip for the same ability. HideTooltip only deactivates the card object.
 */
using UnityEngine;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;

public class CardTooltip : SingletonMonoBehaviour<CardTooltip>
{
    [SerializeField] Card _card;
    
    [SerializeField] SkillTooltip _tooltip;
    
    [SerializeField] GameObject _cardObj;
    
    [SerializeField] RectTransform _container;

    Camera _camera;

    public void HideTooltip()
    {
        if (_cardObj != null)
            _cardObj.SetActive(false);
    }

    public void ShowCard(Character abilityOwner, Ability ability, Vector2 position, Character Caster)
    {
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(_instance._camera , position);

        Vector3 worldpoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_instance._container, screenPos, _instance._camera, out worldpoint);
        
        if (!_cardObj.activeSelf)
        {
            _cardObj.SetActive(true);
        }
        
        _card.Init(abilityOwner, ability, Caster);
        // The container sits 8 units right of and 10 units above the point, and the card sits 10
        // units above it.
        _container.position = new Vector2(worldpoint.x + 8f, worldpoint.y + 10f);
        _card.transform.position = new Vector2(worldpoint.x, worldpoint.y + 10f);

        _tooltip.Show(ability, _container, abilityOwner, null, ability.PossibleTarget);
    }
}
