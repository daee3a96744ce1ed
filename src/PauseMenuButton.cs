/*
 * Opens the pause menu from its button or from the keyboard or gamepad pause input, and shows a
 * localized options tooltip while the pointer is over it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    
    [SerializeField]
    private PauseMenuManager _pauseMenuManager;
    [SerializeField]
    private Button _pauseMenuBtn;

    private void Awake()
    {
        _pauseMenuBtn.onClick.AddListener(PauseMenuButtonOnClicked);
    }

    private void Update()
    {
        // Pause input is ignored on any frame where the UI input listener reports a context
        // change.
        if (UiInputListener.ContextChanged)
            return;
        
        if (InputActions.Pause.WasPressed() || InputActions.PauseGamepad.WasPressed())
        {
            // The shortcut goes through the button's onClick, so a non-interactable button also
            // blocks it.
            if(_pauseMenuBtn.interactable)
                _pauseMenuBtn.onClick.Invoke();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Show(
            I2.Loc.ScriptLocalization.UI.UI_Options,
            I2.Loc.ScriptLocalization.UI.UI_Options_Descr,
            transform.position);
    } 

    private void PauseMenuButtonOnClicked()
    {
        _pauseMenuManager.ShowPauseMenu();
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }
    
    
}
