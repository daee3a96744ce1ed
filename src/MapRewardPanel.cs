/*
 * Pops up a soul reward panel with the soul's Spine figure, tooltip, name and description. Show
 * ignores an empty id and starts a coroutine that opens the panel, waits for the soul's skin to
 * load, then fills the tooltip, figure and texts. Closing, by button or Hide, tells the map
 * manager the node was exited and deactivates the whole panel object.
 */
using System.Collections.Generic;
using CoreGame.Data.Enumerations;
using UnityEngine;
using TMPro;
using CoreGame.Data.Skin;
using Spine.Unity;
using System.Collections;
using Assets.Scripts.CoreGame.Data.Souls;
using I2.Loc;

public class MapRewardPanel : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic _soulSkeleton;
    [SerializeField] private GameObject _mainObj;
    [SerializeField] private UnityEngine.UI.Button _closeButton;
    [SerializeField] private TextMeshProUGUI _nameText;
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private DamnedTooltip _tooltip;  

    private string _soulId;

    /// <summary>
    /// activeInHierarchy is also false when this panel's own object, which Hide deactivates, is
    /// inactive.
    /// </summary>
    public bool IsActive {  get { return _mainObj.activeInHierarchy; } }

    private void Awake()
    {
        _closeButton.onClick.AddListener(Hide);
    }

    public void Show(string soulId)
    {
        if (string.IsNullOrEmpty(soulId))
        {
            return;
        }
        // StartCoroutine needs this component's object to be active, so after Hide the panel has
        // to be reactivated before Show can run.
        StartCoroutine(SetupCoroutine(soulId));
    }

    private IEnumerator SetupCoroutine(string soulId)
    {
        // The panel opens before the skin finishes loading, so the texts and figure fill in after
        // the wait.
        _mainObj.SetActive(true);
        var damned = SoulsDatabase.GetDamnedDataHolderById(soulId);
        var skinId = damned.Skin;
        yield return CoreGame.Data.Skin.SkinDatabase.GetSkinById(skinId).LoadSkin();

        _soulId = soulId;
        //Spine
        
        _tooltip.gameObject.SetActive(true);
        _tooltip.Show(damned, null);
        var skeletonAsset = CoreGame.Data.Skin.SkinDatabase.GetSkinById(skinId).GetSkeleton;
        if (skeletonAsset != null)
        {
            _soulSkeleton.skeletonDataAsset = skeletonAsset;
            _soulSkeleton.Initialize(true);
            _soulSkeleton.raycastTarget = false;

            // Plays the "idle" animation on track 0, looping.
            _soulSkeleton.AnimationState.SetAnimation(0, "idle", true);
            _soulSkeleton.raycastTarget = true;
        }
        
        _nameText.text = LocalizationManager.GetTranslation(damned.NameKey);
        _descriptionText.text = LocalizationManager.GetTranslation(damned.DescriptionKey);
    }

    public void Hide()
    {
        // Closing counts as leaving the map node, so every close path also ends the node.
        SingletonMonoBehaviour<CircleMapManager>.Instance.HandleNodeExit(true);
        _tooltip.Hide();
        gameObject.SetActive(false);
    }
}
