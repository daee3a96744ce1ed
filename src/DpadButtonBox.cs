/*
 * Turns directional navigation moves into clicks on up to four assigned buttons, so one selectable
 * can act like a d-pad. For each direction, an assigned button takes over the move and the
 * selection stays on this box. With no button assigned, left and right first raise OnLeft or
 * OnRight, and every unassigned direction moves selection to the neighbour that Unity navigation
 * finds. The target graphic is shown only in gamepad mode, following
 * InputHelper.GamepadModeChanged from OnEnable until OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class DpadButtonBox : Selectable
{
    public Button LeftButton;
    public Button RightButton;
    public Button UpButton;
    public Button DownButton;
    
    public event Action OnLeft;
    public event Action OnRight;
    
    /// <summary>
    /// Moves selection by writing selectedObject on the event data. A missing target, a destroyed
    /// one (Unity's overloaded null test) or an inactive one leaves the selection where it is.
    /// </summary>
    private void Navigate(AxisEventData eventData, Selectable sel)
    {
        if (!(sel != null) || !sel.IsActive())
            return;
        eventData.selectedObject = sel.gameObject;
    }
    
    /// <summary>
    /// base.OnMove is never called, so stock Selectable navigation only happens through Navigate.
    /// If an assigned button is not interactable, the move is swallowed: no click, no event and no
    /// navigation. MoveDirection.None matches no case and does nothing.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Right:
                if (this.RightButton != null)
                {
                    if (!this.RightButton.interactable)
                        break;
                    this.RightButton.onClick.Invoke();
                    break;
                }
                // Only reached when RightButton is unassigned; the event fires before the
                // selection moves on.
                if (OnRight != null)
                    OnRight();
                Navigate(eventData, this.FindSelectableOnRight());
                break;
            case MoveDirection.Up:
                if (this.UpButton != null)
                {
                    if (!this.UpButton.interactable)
                        break;
                    this.UpButton.onClick.Invoke();
                    break;
                }
                Navigate(eventData, this.FindSelectableOnUp());
                break;
            case MoveDirection.Left:
                if (this.LeftButton != null)
                {
                    if (!this.LeftButton.interactable)
                        break;
                    this.LeftButton.onClick.Invoke();
                    break;
                }
                if (OnLeft != null)
                    OnLeft();
                Navigate(eventData, this.FindSelectableOnLeft());
                break;
            case MoveDirection.Down:
                if (this.DownButton != null)
                {
                    if (!this.DownButton.interactable)
                        break;
                    this.DownButton.onClick.Invoke();
                    break;
                }
                Navigate(eventData, this.FindSelectableOnDown());
                break;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InputHelper.GamepadModeChanged += this.OnGamepadModeChange;
        // Applies the current mode right away, because the event only reports later device
        // changes.
        OnGamepadModeChange(InputHelper.IsGamepadMode());
    }

    /// <summary>
    /// obj is true for a joystick, so the highlight graphic is visible only while a gamepad is in
    /// use.
    /// </summary>
    private void OnGamepadModeChange(bool obj)
    {
        if(targetGraphic != null)
        {
            targetGraphic.enabled = obj;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        InputHelper.GamepadModeChanged -= this.OnGamepadModeChange;
    }
}
