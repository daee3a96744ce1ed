/*
 * Holds pools for enemy skill list items, queue icons and spacers, all parented to one container.
 * HideAbilityLI dissolves a given list item with a shader fade and deactivates it. It then
 * disables everything in all three pools and calls InstantiateAbilityListItems.
 */
using System.Collections;
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using DG.Tweening;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class EnemyAbilitiesQueuePanel : SingletonMonoBehaviour<EnemyAbilitiesQueuePanel>
{
    #region Properties

    [SerializeField] EnemySkillListItem _listItemPref;

    [SerializeField] EnemyAbilityQueueLi _iconPref;

    [SerializeField] Image _spacerPref;

    [SerializeField] Transform _container;

    [SerializeField] Material _dissolveMat;

    [SerializeField] float _dissolveSpeed;

    Material _dissolveMatInstance;

    float _fade = 0f;

    ObjectPool<EnemySkillListItem> _listItemObjectPool;

    ObjectPool<EnemyAbilityQueueLi> _iconsPool;

    ObjectPool<Image> _spacersPool;

    EnemyAbilityQueueLi _lastQueueItem;
    #endregion

    #region Unity

    protected override void Awake()
    {
        base.Awake();
        // All three pools share _container as the parent for the objects they create.
        _listItemObjectPool = new ObjectPool<EnemySkillListItem>(_listItemPref, _container);
        _iconsPool = new ObjectPool<EnemyAbilityQueueLi>(_iconPref, _container);
        _spacersPool = new ObjectPool<Image>(_spacerPref, _container);
        // A copy of its own, so setting "_fade" never changes the shared material asset.
        _dissolveMatInstance = Instantiate(_dissolveMat);
    }

    #endregion

    #region Private
    void InstantiateAbilityListItems()
    {
    }

    #endregion

    #region Public

    public void RefreshQueue()
    {
    }

    public void RefreshQueueAnimated()
    {
    }

    public IEnumerator HideAbilityLI(GameObject li)
    {

        // When li is null, the coroutine ends at once and the pools are not reset.
        if (li == null) yield break;
  
        var images = li.GetComponentsInChildren<Image>();
        float t = 0f;

        // Despite the blank line, the foreach below is the body of this if.
        if (images != null && images.Length > 0)

            foreach (var image in images)
                image.material = _dissolveMatInstance;

        while (t < 1)
        {
            // The fade runs from 1.5 toward 0 at the same rate as the card dissolve, and ends
            // after about 1/_dissolveSpeed seconds.
            _fade = Mathf.Lerp(1.5f, 0f, t);
            t += Time.deltaTime * _dissolveSpeed;
            _dissolveMatInstance.SetFloat("_fade", _fade);
            yield return null;
        }

        if (images != null && images.Length > 0)

            foreach (var image in images)
                image.material = null;

        li.SetActive(false);

        // Pooled items are disabled only after the fade has finished, so the dissolving item stays
        // visible until then.
        _listItemObjectPool.DisableAll();
        _iconsPool.DisableAll();
        _spacersPool.DisableAll();

        InstantiateAbilityListItems();
    }
    #endregion
}
