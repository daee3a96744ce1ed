/*
 * Shows a result panel, and on the close button hides it and then runs the callback given to
 * ShowBattleResult.
 */
using System;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultPanel : MonoBehaviour
{
    private Action _callback;

    [SerializeField] 
    private Button _closeButton = default;
    
    private void Awake()
    {
        _closeButton.onClick.AddListener(OnCloseClick);
    }

    /// <param name="closeCallback">Method to invoke after result panel closes.</param>
    public void ShowBattleResult(BattleResult result, Action closeCallback)
    {
        _callback = closeCallback;
        
        gameObject.SetActive(true);
    }

    private void OnCloseClick()
    {
        // Hiding before the callback lets that callback show the panel again without it being
        // hidden afterwards.
        gameObject.SetActive(false);
        _callback?.Invoke();
    }
}
