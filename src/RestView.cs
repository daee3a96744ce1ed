/*
 * Controls the rest choice on the floor: rest to heal, or spend soulshards on character
 * development. Both buttons close the view first, and closing refreshes the campaign heroes list,
 * unlocks camera movement and the top buttons, hides the main holder and raises ClosedView.
 * OnUpdate lets a Rewired player press the same buttons through the UI submit path.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RestView : MonoBehaviour
{
    public Action ClosedView;
    public Action ShownView;
    
    [SerializeField] private GameObject _mainHolder;
    [SerializeField] private Button _restButton;
    [SerializeField] private Button _spendSoulshardsButton;
    [SerializeField] private CharacterScreensManager _characterScreensManager;

    public bool IsActive => _mainHolder.activeInHierarchy;
    
    private void Awake()
    {
        _restButton.onClick.AddListener(Rest);
        _spendSoulshardsButton.onClick.AddListener(SpendSoulshards);
    }

    /// <summary>
    /// Show opens the development screen and raises ShownView but doesn't activate _mainHolder
    /// itself.
    /// </summary>
    public void Show()
    {
        _characterScreensManager.OpenCharDevelopmentScreen(false);
        ShownView?.Invoke();
    }
    
    public void Hide()
    {
        SingletonMonoBehaviour<CampaignScreenManager>.Instance.InitHeroesListItems();
        SingletonMonoBehaviour<SimpleFloorCameraController>.Instance.AllowedCameraMovement = true;
        _characterScreensManager.EnableTopButtons();
        _mainHolder.SetActive(false);
        
        ClosedView?.Invoke();
    }

    private void Rest()
    {
        // The view closes before healing and the node exit run, so ClosedView is raised first.
        Hide();
        SingletonMonoBehaviour<CircleMapManager>.Instance.DescentHealing();
        SingletonMonoBehaviour<CircleMapManager>.Instance.HandleNodeExit(true);
    }

    private void SpendSoulshards()
    {
        Hide();
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
        // The development screen opens after Hide has unlocked the camera and top buttons.
        _characterScreensManager.OpenCharDevelopmentScreen(false);
    }

    /// <summary>
    /// Meant to be called each frame with the active player; the else-if means only one action runs
    /// per frame, and "Accept" wins if both are pressed.
    /// </summary>
    public void OnUpdate(Player player)
    {
        if (player.GetButtonDown("Accept"))
        {
            // Sending a submit event goes through the Button's own submit handling, so a disabled
            // or non-interactable button doesn't fire.
            ExecuteEvents.Execute<ISubmitHandler>(_restButton.gameObject, new BaseEventData(EventSystem.current),ExecuteEvents.submitHandler);
        }
        else if(player.GetButtonDown("PadX"))
        {
            ExecuteEvents.Execute<ISubmitHandler>(_spendSoulshardsButton.gameObject, new BaseEventData(EventSystem.current),ExecuteEvents.submitHandler);
        }
    }
}
