/*
 * Shows a popup filled from an EnemyKillPopupData and reports the player's choice through a bool
 * callback: true for the continue button and false for the ascend button. Show opens the popup,
 * stores the callback, fills the texts and image, toggles the ascend button and registers input.
 * Each button handler closes the popup through PopupManager, invokes the callback and then
 * unregisters input.
 */
using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyKillPopup : PopupBase
{
    [SerializeField] private TextMeshProUGUI _headerText;
    [SerializeField] private TextMeshProUGUI _contentText;
    [SerializeField] private TextMeshProUGUI _rewardsText;
    [SerializeField] private Image _illustrationImage;

    [SerializeField] private Button _continueCampaignButton;
    [SerializeField] private Button _ascendToCityButton;

    private UiInputContext _inputContext;

    private System.Action<bool> _shouldContinueCampaignPopupCallback;

    private void Awake()
    {
        _continueCampaignButton.gameObject.SetActive(true);

        _continueCampaignButton.onClick.AddListener(ContinueCampaignButtonOnClicked);
        _ascendToCityButton.onClick.AddListener(AscendToCityButtonOnClicked);
    }

    public void Show(EnemyKillPopupData enemyKillPopupData, System.Action<bool> shouldContinueCampaignPopupCallback)
    {
        Open();

        // A later Show replaces this callback, so only the most recent caller receives the result.
        _shouldContinueCampaignPopupCallback = shouldContinueCampaignPopupCallback;

        _headerText.text = enemyKillPopupData.HeaderKey.Translate();
        _contentText.text = enemyKillPopupData.ContentKey.Translate();
        _rewardsText.text = enemyKillPopupData.RewardKey.Translate();
        _illustrationImage.sprite = enemyKillPopupData.IllustrationSprite;

        // Whether the ascend option appears depends on each data instance. The continue button
        // stays active from Awake onward.
        _ascendToCityButton.gameObject.SetActive(enemyKillPopupData.CanAscendToNadirCity);

        RegisterInput();
    }

    private void ContinueCampaignButtonOnClicked()
    {
        PopupManager.Instance.ClosePopup(this);
        _shouldContinueCampaignPopupCallback?.Invoke(true);
        UnregisterInput();
    }

    private void AscendToCityButtonOnClicked()
    {
        PopupManager.Instance.ClosePopup(this);
        _shouldContinueCampaignPopupCallback?.Invoke(false);
        UnregisterInput();
    }

    private void RegisterInput()
    {
        // The context is built once and reused on every later show.
        if (_inputContext == null)
            _inputContext = new UiInputContext(true, _ascendToCityButton.gameObject, 7);

        // Both fields are reset on each show, so a reopened popup starts on the ascend button
        // again rather than on the last button used.
        _inputContext.FirstToSelect = _ascendToCityButton.gameObject;
        _inputContext.LastSelected = _ascendToCityButton.gameObject;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
