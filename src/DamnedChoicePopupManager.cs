/*
 * Popup that shows soul data holders as pooled summary entries, lets the player pick one, and on
 * confirm adds the chosen soul, spends soulshards, exits the current map node and closes. Show
 * resets the pool and selection, disables confirm, fills the text and entries, then registers
 * input. Selecting an entry highlights only that entry and enables confirm.
 */
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Tools.Pooling;

public class DamnedChoicePopupManager : PopupBase
{
	[SerializeField]
	private TextMeshProUGUI _titleText;
  
  	[SerializeField]
	private TextMeshProUGUI _descriptionText;
  
  	[SerializeField]
	private Button _confirmButton;
  
    [SerializeField]
    private ForgedDamnedSummaryBehaviour _forgedDamnedSummaryManagerPrefab;

    [SerializeField]
    private Transform _forgedDamnedSummaryManagersContainer;
    
    private ObjectPool<ForgedDamnedSummaryBehaviour> _forgedDamnedSummaryManagerPool;

    private ForgedDamnedSummaryBehaviour _selectedForgedDamnedSummaryManager;

    private int _soulshardsToUseCount;
    
    private UiInputContext _inputContext;

    private void Awake()
    {
        // The pool is created once in Awake, and every Show reuses it.
        _forgedDamnedSummaryManagerPool =
            new ObjectPool<ForgedDamnedSummaryBehaviour>(_forgedDamnedSummaryManagerPrefab,
                _forgedDamnedSummaryManagersContainer);
        _confirmButton.onClick.AddListener(ConfirmButtonOnClicked);
    }

    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext();
            // Escape invokes the confirm listeners directly, which bypasses the button's
            // interactable flag, so the null-selection guard in ConfirmButtonOnClicked is what
            // blocks a confirm with no choice.
            _inputContext.RegisterAction(RewiredConsts.Action.Escape, _confirmButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        // Show must have created at least one entry before this runs, because the first active
        // entry is dereferenced to pick the initial focus.
        _inputContext.FirstToSelect = _forgedDamnedSummaryManagerPool.ActiveObjects.FirstOrDefault().UiEventsPropagator.gameObject;
        UiInputListener.RegisterContext(_inputContext);
    }
    
    public void Show(SoulDataHolder[] damnedDataHolders, int soulshardsToUseCount, string header, string description)
    {
        // Stored now and subtracted only on confirm.
        _soulshardsToUseCount = soulshardsToUseCount;
        // Earlier entries go back to the pool and the selection is cleared, so confirm stays
        // disabled until a new pick.
        _forgedDamnedSummaryManagerPool.DisableAll();
        _selectedForgedDamnedSummaryManager = null;
        _confirmButton.interactable = false;
        _titleText.text = header;
        _descriptionText.text = description;
        foreach (var damnedData in damnedDataHolders)
        {
            CreateForgedDamnedSummaryManager(damnedData);
        }


        RegisterInput();
    }

    private void ForgedDamnedSummaryManagerOnSelected(ForgedDamnedSummaryBehaviour forgedDamnedSummaryManager)
    {
        _selectedForgedDamnedSummaryManager = forgedDamnedSummaryManager;
        foreach (var fdsm in _forgedDamnedSummaryManagerPool.ActiveObjects)
        {
            // Only the chosen entry shows its indicator; all others are switched off.
            fdsm.SetSelectedState(fdsm == _selectedForgedDamnedSummaryManager);
        }

        _confirmButton.interactable = true;
    }
    
    private void ConfirmButtonOnClicked()
    {
        if (_selectedForgedDamnedSummaryManager == null)
            return;

        DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible(_selectedForgedDamnedSummaryManager.DamnedDataHolder.SoulId);
        // The stored count is negated, so a count of 3 becomes AddSoulshards(-3).
        GameData.Current.CampaignData.AddSoulshards(-_soulshardsToUseCount);

        // Game state changes first, then the node exit, then the input context is removed and the
        // popup closes.
        CircleMapManager.Instance.HandleNodeExit(true);
        
        UiInputListener.UnregisterContext(_inputContext);
        PopupManager.Instance.ClosePopup(this);
    }

    private ForgedDamnedSummaryBehaviour CreateForgedDamnedSummaryManager(SoulDataHolder damnedDataHolder)
    {
        var forgedDamnedSummaryManager = _forgedDamnedSummaryManagerPool.GetPooledObject();
        forgedDamnedSummaryManager.Initialize(damnedDataHolder);
        // Each pooled entry reports its selection back here and starts unhighlighted.
        forgedDamnedSummaryManager.OnSelected += ForgedDamnedSummaryManagerOnSelected;
        forgedDamnedSummaryManager.SetSelectedState(false);
        return forgedDamnedSummaryManager;
    }
}
