/*
 * Wires its Button in Awake so that each click deactivates one list of objects, activates another,
 * and then invokes a serialized UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UniversalUiButton : MonoBehaviour
{
    private Button _button;
    
    [Header("Turn off")]
    [SerializeField]
    private GameObject[] _objectsToTurnOff;
    [Header("Turn on")]
    [SerializeField]
    private GameObject[] _objectsToTurnOn;

    [Header("Run on click")]
    [SerializeField]
    private UnityEvent _methodsToRun;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        for (int i = 0; i < _objectsToTurnOff.Length; i++)
        {
            if (_objectsToTurnOff[i] != null)
            {
                _objectsToTurnOff[i].SetActive(false);
            }
        }
        
        // Runs after the turn-off loop, so an object listed in both arrays ends up active; null
        // entries in either array are skipped.
        for (int i = 0; i < _objectsToTurnOn.Length; i++)
        {
            if (_objectsToTurnOn[i] != null)
            {
                _objectsToTurnOn[i].SetActive(true);
            }
        }
        
        _methodsToRun?.Invoke();
    }
}
