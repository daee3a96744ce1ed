/// <summary>
/// Singleton front for a child mini message view. The static ShowMessage forwards text through
/// Instance, and any popup opening resets the current message. Awake also searches inactive
/// children, so the view may start disabled.
/// </summary>
public class GlobalMiniMessageManager : SingletonMonoBehaviour<GlobalMiniMessageManager>
{
    private MiniMessageBehaviour _miniMessageBehaviour;

    protected override void Awake()
    {
        base.Awake();

        _miniMessageBehaviour = GetComponentInChildren<MiniMessageBehaviour>(true);

        PopupManager.PopupOpened += PopupManagerOnPopupOpened;
    }

    public static void ShowMessage(string localizedText)
    {
        Instance._miniMessageBehaviour.ShowMessage(localizedText);
    }

    private void PopupManagerOnPopupOpened(IPopup popup)
    {
        _miniMessageBehaviour.ResetMessage();
    }
}
