/*
 * Closes the battle-lost popup through PopupBase.Close when its confirm button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLostPopup : PopupBase
{
    [SerializeField]
    private Button _confirmBtn = default;

    private void Awake()
    {
        _confirmBtn.onClick.AddListener(OnConfirmClick);
    }

    private void OnConfirmClick()
    {
        Close();
    }
}
