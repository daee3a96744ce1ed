/*
 * Opens the game's store page when the button is clicked, in the Steam overlay if Steamworks is
 * initialized and in the system browser otherwise. When the object is destroyed, it sends an
 * analytics event recording whether the page was opened.
 */
using System.Diagnostics;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class WishlistButtonBehaviour : MonoBehaviour
{
	#region Serialize Fields

    [SerializeField] private string _storePageUrl = "https://store.steampowered.com/app/APP_ID/Nadir_A_Grimdark_Deckbuilder/?utm_source=game&utm_campaign=prologue";
	#endregion
    
	#region Private Fields

	private Button _wishlistButton;
	private bool _popupOpened;
	private bool _storePageVisited;
	#endregion

	#region Unity Callbacks
	private void Awake()
	{
		_wishlistButton = GetComponent<Button>();
		_wishlistButton.onClick.AddListener(WishlistButtonOnClicked);
	}

	private void OnEnable()
	{
		// Records that the popup was shown at least once; OnDestroy sends analytics only if this
		// flag is set, so an object that was never enabled reports nothing.
		_popupOpened = true;
	}
	#endregion

    #region Event Handlers
	private void WishlistButtonOnClicked()
	{
		_storePageVisited = true;
		if (!SteamManager.Initialized)
		{
			UnityEngine.Debug.Log("Steamworks not initialized");
			Application.OpenURL(_storePageUrl);
			return;
		}
		
		Steamworks.SteamFriends.ActivateGameOverlayToWebPage(_storePageUrl);
	}
    #endregion

    #region Clean Up

    private void OnDestroy()
    {
        if (!_popupOpened)
        {
	        return;
        }

        AnalyticsHelper.SendCustomEvent("Wishlist popup",
	        new AnalyticsParameter("store page visited", _storePageVisited));
    }
    #endregion
}
