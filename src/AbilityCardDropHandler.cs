/*
 * Receives UI drops and raises OnAbilityCardBehaviourDropped with this handler and the dropped
 * card, so subscribers know which drop target got which card.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AbilityCardDropHandler : MonoBehaviour, IDropHandler
{
    public event Action<AbilityCardDropHandler, CardLI> OnAbilityCardBehaviourDropped;
    
    public void OnDrop(PointerEventData eventData)
    {
        var droppedCard = eventData.pointerDrag.GetComponent<CardLI>();
        // Drops of objects without a CardLI, or of cards whose Draggable is false, raise no event.
        if (droppedCard == null || !droppedCard.Draggable) return;
        OnAbilityCardBehaviourDropped?.Invoke(this, droppedCard);
    }
}
