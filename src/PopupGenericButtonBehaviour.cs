/*
 * A pooled popup button that stores its label as ButtonValue and raises Clicked with that text.
 * GenericPopup uses the text to find the option's index.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupGenericButtonBehaviour : PoolableMonoBehaviour
{
    public Button Button;
    [SerializeField] private TextMeshProUGUI _buttonText;

    [HideInInspector]
    public string ButtonValue;
    public event Action<string> Clicked;

    private void Start()
    {
        Button.onClick.AddListener(ButtonOnClicked);
    }

    public void SetButtonText(string buttonText) 
    {
        ButtonValue = buttonText;
        _buttonText.text = buttonText;
    }

    private void ButtonOnClicked()
    {
        Clicked?.Invoke(ButtonValue);
    }

    public override void Reset()
    {
        base.Reset();
        // Dropping subscribers and navigation lets a reused button be rewired without stacking
        // handlers.
        Clicked = null;
        Button.navigation = Navigation.defaultNavigation;
    }
}
