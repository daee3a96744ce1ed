/*
 * Lets a gamepad or keyboard leave the character development screen: Escape or PadB submits the
 * back button, and opening the window selects the starting skill node for UI navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterDevelopmentScreenInputController : InputController
{
    [SerializeField]
    CharacterDevelopmentScreenManager _characterDevelopmentScreenManager;
    [SerializeField]
    Button _backButton;
    [SerializeField]
    SkillWebNode _startPos;

    public void OnWindowOpened()
    {
        EventSystem.current.SetSelectedGameObject(_startPos.gameObject);
    }

    void Update()
    {
        if (_player != null)
        {
            if (_player.GetButtonDown("Escape") || _player.GetButtonDown("PadB"))
                ExecuteEvents.Execute(_backButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
}
