/*
 * Shows a gamepad button prompt sprite for ActionNumber while gamepad mode is active and hides it
 * otherwise. The prompt refreshes whenever the map input manager reports a change of active input
 * map.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UiButtonPrompt : MonoBehaviour
{
    public int ActionNumber;
    [SerializeField] private Button _button;
    [SerializeField] private GameObject _promptHolder;
    [SerializeField] private Image _fillImage;
    [SerializeField] private Image _promptImage;

    /// <summary>
    /// True only if Start found a MapInputManager and subscribed to it; this gates both the first
    /// refresh and the unsubscribe.
    /// </summary>
    private bool _isRegisteredToInputSystem;

    #region inputs
    private void Start()
    {
        if (MapInputManager.IsInstantiated)
        {
            MapInputManager.Instance.OnActiveMapInputChangedState += OnActiveMapInputChangedState;
            _isRegisteredToInputSystem = true;
        }

        if (_fillImage != null)
        {
            SetImageFill(0f);
        }
        
        // UpdatePrompt reads MapInputManager.Instance, so it runs here only when the manager
        // existed at Start.
        if (_isRegisteredToInputSystem)
        {
            UpdatePrompt();
        }
    }
    /// <summary>
    /// fillAmount works on a 0..1 range, where 1 is full; _fillImage must be assigned before this
    /// is called.
    /// </summary>
    public void SetImageFill(float percent)
    {
        _fillImage.fillAmount = percent;
    }

    #endregion

    #region CLEAN UP

    private void OnDestroy()
    {
        if (_isRegisteredToInputSystem && MapInputManager.IsInstantiated)
        {
            MapInputManager.Instance.OnActiveMapInputChangedState -= OnActiveMapInputChangedState;
        }
    }
	
    #endregion
	
    #region INPUT MANAGER CALLBACKS
	
    private void OnActiveMapInputChangedState(InputMapType mapType, bool state)
    {
        UpdatePrompt();
    }

    private void UpdatePrompt()
    {
        if (!InputHelper.IsGamepadMode())
        {
            _promptHolder.SetActive(false);
            return;
        }

        _promptHolder.SetActive(true);
        Sprite spriteToUse = MapInputManager.Instance.GetSpriteForActionNumber(ActionNumber);
        _promptImage.sprite = spriteToUse;
    }
    #endregion
}
