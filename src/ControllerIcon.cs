/*
 * Shows the sprite for an input action's main control on a UI Image, and only while gamepad mode
 * is on. Awake picks the Image, saves its starting sprite, draws once, then subscribes RefreshIcon
 * to icon-set and gamepad-mode changes, plus active-context changes when
 * HideWhenActionNotRegistered is set; OnDestroy removes all three. RefreshIcon decides visibility
 * and passes the hide or show step to DisableIcon or EnableIcon, which follow WhenNoSpriteFound.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControllerIcon : MonoBehaviour
{
    public enum RestoreBehavior
    {
        DisableGameObject,
        RestoreOldSprite,
        DisableImage
    }
    [StringList(typeof(InputActions), nameof(InputActions.GetActionIds))]
    public string InputAction;

    /// <summary>
    /// Optional explicit target; when it is null, Awake uses the Image on the same GameObject.
    /// </summary>
    public Image _icon;
    public bool HideWhenActionNotRegistered;
    public RestoreBehavior WhenNoSpriteFound;

    /// <summary>
    /// Toggled opposite to the icon: active while the icon is hidden, inactive while it shows.
    /// </summary>
    public GameObject ObjectToDisable;

    private Image image;
    /// <summary>
    /// The sprite the Image held at Awake, put back by RestoreOldSprite.
    /// </summary>
    private Sprite _oldImage;

    private void Awake()
    {
        if (_icon == null)
        {
            image = GetComponent<Image>();
        }
        else
        {
            image = _icon;
        }

        _oldImage = image.sprite;

        RefreshIcon();

        if (HideWhenActionNotRegistered)
        {
            UiInputListener.ActiveContextChanged += RefreshIcon;
        }

        InputHelper.GamepadModeChanged += OnGamepadModeChanged;
        InputIcons.IconSetChanged += RefreshIcon;
    }

    private void OnGamepadModeChanged(bool obj)
    {
        RefreshIcon();
    }

    private void OnDestroy()
    {
        InputIcons.IconSetChanged -= RefreshIcon;
        UiInputListener.ActiveContextChanged -= RefreshIcon;
        InputHelper.GamepadModeChanged -= OnGamepadModeChanged;
    }

    private void RefreshIcon()
    {
        InputActions.InputAction inputAction = InputActions.GetAction(InputAction);

        Sprite sprite = null;

        if (inputAction != null)
        {
            sprite = InputIcons.GetIconForAction(inputAction.MainControl);
        }
        bool enabled = sprite != null;
        // All three checks must pass: a sprite exists, the action is registered when
        // HideWhenActionNotRegistered is set, and gamepad mode is on. For example, a found sprite
        // in keyboard mode still gives false.
        enabled &= !HideWhenActionNotRegistered || (inputAction != null && inputAction.IsRegistered);
        enabled &= InputHelper.IsGamepadMode();

        if (ObjectToDisable != null)
        {
            ObjectToDisable.SetActive(!enabled);
        }

        if (!enabled)
        {
            DisableIcon();
            return;
        }

        image.sprite = sprite;
        EnableIcon();

    }

    private void DisableIcon()
    {
        switch (WhenNoSpriteFound)
        {
            case RestoreBehavior.DisableGameObject:
                // Deactivating does not call OnDestroy, so the handlers stay subscribed and a
                // later event can reach EnableIcon and reactivate the object.
                gameObject.SetActive(false);
                break;
            case RestoreBehavior.RestoreOldSprite:
                image.sprite = _oldImage;
                break;
            case RestoreBehavior.DisableImage:
                image.enabled = false;
                break;
            default:
                break;
        }
    }

    private void EnableIcon()
    {
        // RestoreOldSprite needs no case here because RefreshIcon has already assigned the new
        // sprite.
        switch (WhenNoSpriteFound)
        {
            case RestoreBehavior.DisableGameObject:
                gameObject.SetActive(true);
                break;
            case RestoreBehavior.DisableImage:
                image.enabled = true;
                break;
        }
    }
}
