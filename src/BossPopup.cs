/*
 * Runs a boss popup that is hidden at Awake and shown by Open, which also hides the listed scene
 * elements. One button returns to the main base as a successful campaign end and another opens the
 * store page. When the object is destroyed after the popup was opened, an analytics event reports
 * whether the store button was pressed.
 */
using Tools;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class BossPopup : MonoBehaviour
{
    [SerializeField] 
    private GameObject _mainContainer = default;

    [SerializeField]
    private Button _goToMainMenuBtn = default;

    [SerializeField]
    private Button _wishlistButton = default;
    
    [SerializeField]
    private GameObject[] _elementsToHide = default;

    [SerializeField] 
    private string _storePageUrl = "https://store.steampowered.com/app/STEAM_APP_ID/Nadir_A_Grimdark_Deckbuilder/?utm_source=game&utm_campaign=prologue";

    private bool _storePageVisited;
    private bool _popupOpened;

    private void Awake()
    {
        _mainContainer.SetActive(false);
        _goToMainMenuBtn.onClick.AddListener(GoToMainMenuBtnOnClicked);
        _wishlistButton.onClick.AddListener(WishlistButtonOnClicked);
    }

    public void Open()
    {
        _mainContainer.SetActive(true);
        _popupOpened = true;

        foreach (var item in _elementsToHide)
        {
            item?.SetActive(false);
        }
    }

    private void GoToMainMenuBtnOnClicked()
    {
        CampaignHelper.AscendToMainBase(CampaignEndType.Success);
    }

    private void WishlistButtonOnClicked()
    {
        // Set before the branch, so both ways of opening the page count as a visit.
        _storePageVisited = true;
        
        // Without Steamworks initialized, the page opens in the system browser; otherwise it opens
        // in the Steam overlay.
        if (!SteamManager.Initialized) { 
            Debug.Log("Steamworks not initialized");
            // fallback to web
            Application.OpenURL(_storePageUrl);
            return; 
        }
        
        Steamworks.SteamFriends.ActivateGameOverlayToWebPage(_storePageUrl);
    }
    
    private void OnDestroy()
    {
        // A popup that was never opened sends no analytics event.
        if (!_popupOpened)
        {
            return;
        }

        AnalyticsHelper.SendCustomEvent("Wishlist popup",
                                 new AnalyticsParameter("store page visited", _storePageVisited));
    }
}
