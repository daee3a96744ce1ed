/*
 * UI drop target that passes a dropped object's HalfCardLi, if it has one and it is draggable, to
 * OnAbilityCardBehaviourDropped with itself as sender.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardDropHandler : MonoBehaviour, IDropHandler
{
    public event Action<CardDropHandler, HalfCardLi> OnAbilityCardBehaviourDropped;

    public void OnDrop(PointerEventData eventData)
    {

        var halfCardLi = eventData.pointerDrag.GetComponent<HalfCardLi>();
        if (halfCardLi == null || !halfCardLi.Draggable) return;
        OnAbilityCardBehaviourDropped?.Invoke(this, halfCardLi);
    }
}
