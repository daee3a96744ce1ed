/*
 * ShowPopup stores a callback and opens the popup; the confirm button runs that callback and
 * nothing else.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleWonPopup : PopupBase
{
    [SerializeField]
    private Button _confirmBtn = default;
    
    private Action _callback;

    private void Awake()
    {
        _confirmBtn.onClick.AddListener(OnConfirmClick);
    }

    private void OnConfirmClick()
    {
        _callback?.Invoke();
    }

    public void ShowPopup(Action callback)
    {
        _callback = callback;
        Open();
    }
    
}
