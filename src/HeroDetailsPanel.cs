/*
 * Shows a hero's translated name and loads that hero's animated Spine preview. SetData sets the
 * name at once and starts a coroutine that hides the preview, loads the skin if its skeleton isn't
 * ready, and shows the preview again only once skeleton data exists.
 */
using System.Collections;
using System.Collections.Generic;
using CoreGame.Data.Characters;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Extensions;
using CoreGame.Data.Skin;

public class HeroDetailsPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _heroName;
    [SerializeField] private SkeletonGraphic _heroPreview;

    public void SetData(Hero hero)
    {
        if (hero == null)
        {
            return;
        }
        
        _heroName.text = LocalizationManager.GetTranslation(hero.Name);
        // Stopping any running load first means a slower load for an earlier hero can't finish
        // later and replace the preview of this one.
        StopAllCoroutines();
        StartCoroutine(LoadPreviewCoroutine(hero));
    }

    private IEnumerator LoadPreviewCoroutine(Hero hero)
    {
        // The preview stays hidden if the hero has no skin asset or no skeleton even after
        // loading.
        _heroPreview.enabled = false;
        if (hero.SkinAsset == null)
        {
            yield break;
        }

        var skeleton = hero.SkinAsset.GetSkeleton;
        if (skeleton == null)
        {
            yield return hero.SkinAsset.LoadSkin();
            skeleton = hero.SkinAsset.GetSkeleton;
        }
        if (skeleton == null)
        {
            yield break;
        }

        _heroPreview.skeletonDataAsset = skeleton;
        _heroPreview.Initialize(true);
        _heroPreview.enabled = true;
    }
}
