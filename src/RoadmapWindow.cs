/*
 * Registers an input context while the window is enabled and unregisters it on disable. The
 * context is built once, mapping Cancel to the back button's click.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoadmapWindow : MonoBehaviour
{
    private UiInputContext _inputContext;

    [SerializeField] private Button _backBtn;

    private void OnEnable()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, null, 7);
            _inputContext.RegisterInputAction(InputActions.Cancel, _backBtn.onClick.Invoke);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void OnDisable()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
