/*
 * Shows the hero's tempered damned souls as a pooled list of DamnedListItem entries and plays
 * effects and sounds on them. Init rebuilds the list from scratch: it switches off the previous
 * entries, writes the hero's limit, lays out the active souls, and then optionally adds newly
 * gained souls, each with an enable effect. ShowEnableVfx, ShowDisableVFX and PlayAnimation find
 * their item by id in the list Init built, and GetLi reads it by position, so before Init has run
 * they find nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using TMPro;
using Tools.Pooling;
using UnityEngine;

namespace Assets.Scripts.CoreGame.Data.Souls
{
    internal class TemperedDamnedView : SingletonMonoBehaviour<TemperedDamnedView>
    {
        [SerializeField] private Transform _container;
        [SerializeField] private GameObject _mainContainer;
        [SerializeField] private DamnedListItem _listItem;
        [SerializeField] private TextMeshProUGUI _temporaryDamnedsLimit;
        [SerializeField] private string _onEnableVfxId; 
        [SerializeField] private string _onDisableVfxId; 
        [SerializeField] private AudioClip _onEnableSfx;
        [SerializeField] private AudioClip _onDisablSVfx;
        
        private ObjectPool<DamnedListItem> _objectPool;
        private List<DamnedListItem> _listItems = new List<DamnedListItem>();
        private global::CoreGame.Data.Game.Tactic.BattleData _data => GameData.Current.BattleData;
        
        /// <summary>
        /// Init changes activeDamned in place: every id that also appears in newDamneds is removed
        /// from the caller's list. Empty ids, unknown ids and souls that are not tempered are
        /// skipped, so list positions need not match input positions. Example: active [a, b, c]
        /// with new [c] and visibleNewDamneds true lays out a and b, then c with the enable effect.
        /// With visibleNewDamneds false, only a and b appear.
        /// </summary>
        public void Init(List<string> activeDamned, List<string> newDamneds = null, bool visibleNewDamneds = false)
        {
            if (activeDamned == null)
            {
                return;
            }
            
            // The panel is hidden when the hero's limit is zero or less, but items are still built
            // below.
            _mainContainer?.SetActive(_data.Hero.TemperedDamnedsLimit > 0);

            // Awake normally creates the pool; this check covers Init being called first.
            if (_objectPool == null)
            {
                _objectPool = new ObjectPool<DamnedListItem>(_listItem, _container);
            }

            // The previous entries are switched off and the list is emptied, so each call starts
            // from nothing.
            _objectPool.DisableAll();
            _listItems.Clear();
            
            if (_temporaryDamnedsLimit != null)
            {
                _temporaryDamnedsLimit.text = _data.Hero.TemperedDamnedsLimit.ToString();
            }
            
            //To display new items in sequence
            if (newDamneds != null)
            {
                foreach (var t in newDamneds)
                {
                    // Removing the new ids here keeps a new soul from appearing twice, once among
                    // the active souls and again with the effect.
                    activeDamned.Remove(t);
                }
            }

            foreach (var damnedId in activeDamned)
            {
                if (string.IsNullOrEmpty(damnedId))
                {
                    continue;
                }

                var soul = SoulsDatabase.GetDamnedDataHolderById(damnedId);
                
                if (soul == null || !soul.IsTemperedDamned)
                {
                    continue;
                }
                
                var listItem = _objectPool.GetPooledObject();
                listItem.gameObject.SetActive(true);
                listItem.Setup(soul);
                _listItems.Add(listItem);
            }

            // In this case the new souls are left out entirely, because they were already removed
            // from activeDamned above.
            if (newDamneds == null || !visibleNewDamneds)
            {
                return;
            }
            
            foreach (var damnedId in newDamneds)
            {
                if (string.IsNullOrEmpty(damnedId))
                {
                    continue;
                }

                var soul = SoulsDatabase.GetDamnedDataHolderById(damnedId);

                if (soul == null || !soul.IsTemperedDamned)
                {
                    continue;
                }

                var listItem = _objectPool.GetPooledObject();
                listItem.gameObject.SetActive(true);
                listItem.Setup(soul);
                _listItems.Add(listItem);
                // Only the newly added souls get the enable effect at layout time.
                listItem.SpawnFx(_onEnableVfxId);
            }
        }

        public void ShowEnableVfx(string id)
        {
            if (_listItems == null)
            {
                return;
            }
            
            // Only the first item with a matching id gets the effect; an id with no item is
            // ignored.
            var item = _listItems.Where(i => i.id == id).FirstOrDefault();

            if (item == null)
            {
                return;
            }
            
            item.SpawnFx(_onEnableVfxId);
        }
        
        public void ShowDisableVFX(string id)
        {
            if (_listItems == null)
            {
                return;
            }
            
            // Uses the same lookup as ShowEnableVfx but spawns the disable effect id.
            var item = _listItems.Where(i => i.id == id).FirstOrDefault();

            if (item == null)
            {
                return;
            }
            
            item.SpawnFx(_onDisableVfxId);
        }

        /// <summary>
        /// Refreshes each item listed by the last Init; items that Init switched off are not in the
        /// list.
        /// </summary>
        public void Refresh()
        {
            foreach (var item in _listItems)
            {
                item.Refresh();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            // The pool is created on awake and replaces any pool Init made earlier.
            _objectPool = new ObjectPool<DamnedListItem>(_listItem, _container);
        }

        public void PlayAnimation(string id)
        {
            if (_listItems == null)
            {
                return;
            }
            
            // Uses the same first-match lookup by id; the item then plays its own animation.
            var item = _listItems.Where(i => i.id == id).FirstOrDefault();

            if (item == null)
            {
                return;
            }
            
            item.PlayeAnimation();
        }

        public DamnedListItem GetLi(int index)
        {
            // Returns null when the index is at or past the count; positions follow Init's layout
            // order.
            if (_listItems == null || _listItems.Count <= index)
            {
                return null;
            }

            return _listItems[index];
        }


        public void PlayOnEnableSfx()
        {
            // Does nothing when no clip is assigned.
            if (_onEnableSfx == null)
            {
                return;
            }

            AudioManager.Instance.PlayOneShotSfx(_onEnableSfx);
        }
        
        public void PlayOnDisableSfx()
        {
            // Does nothing when no clip is assigned, like PlayOnEnableSfx.
            if (_onDisablSVfx == null)
            {
                return;
            }

            AudioManager.Instance.PlayOneShotSfx(_onDisablSVfx);
        }
    }
}
