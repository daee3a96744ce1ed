/*
 * Runs an event system that can process input even while another one is current, remembers the
 * previous selection, and restores a selection once it has been lost. Awake starts a per-frame
 * coroutine: once player 0 exists and nothing is selected, any directional press calls
 * SelectFirstGameobject. That method tries the event system's firstSelectedGameObject first, then
 * the fallback array given to SetFirstGameobjects, in order. Update compares each frame's
 * selection with the last one it saw, so LastSelectedGameobject returns the object that was
 * selected before the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.Integration.UnityUI {
    [AddComponentMenu("Rewired/Rewired Event System")]
    public class RewiredEventSystem : EventSystem {

        #region Serialized Fields

        [Tooltip("If enabled, the Event System will be updated every frame even if other Event Systems are enabled. Otherwise, only EventSystem.current will be updated.")]
        [SerializeField]
        private bool _alwaysUpdate = false;

        #endregion

        private Player _player = null;
        /// <summary>
        /// The object that was selected before the one held in _tempSelectedGameobject.
        /// </summary>
        private GameObject _lastSelectedGameobject = null;
        /// <summary>
        /// The most recent non-null selection seen by Update, used to detect a change.
        /// </summary>
        private GameObject _tempSelectedGameobject = null;
        /// <summary>
        /// While true, the coroutine still runs each frame but skips all automatic selection.
        /// </summary>
        public bool IsSelectingFirstGameobjectBlocked = false;

        /// <summary>
        /// Ordered fallback candidates; stays null until SetFirstGameobjects is called.
        /// </summary>
        private GameObject[] _additionalFirstSelectedGameObjects;

        public GameObject LastSelectedGameobject {
            get { return _lastSelectedGameobject; }
        }

        public bool alwaysUpdate {
            get { return _alwaysUpdate; }
            set { _alwaysUpdate = value; }
        }

        protected override void Update() {

            if(alwaysUpdate) {
                var current = EventSystem.current;
                // The base Update acts only when this instance is current, so it is swapped in;
                // the finally block restores the previous current even if the base call throws.
                if(current != this) EventSystem.current = this; // temporarily set this instance as current
                try {
                    base.Update();
                } finally {
                    if(current != this) EventSystem.current = current; // restore last current
                }
            } else {
                base.Update();
            }

            // Track when the selection changed after last update
            var selected = EventSystem.current.currentSelectedGameObject;
            if (selected != null)
			{
                if(_tempSelectedGameobject != null)
                {
                    // Reselecting the same instance keeps the history unchanged.
                    if (_tempSelectedGameobject.GetInstanceID() != selected.GetInstanceID())
                    {
                        _lastSelectedGameobject = _tempSelectedGameobject;
                        _tempSelectedGameobject = selected;
                    }
                }
                else
                {
                    _lastSelectedGameobject = _tempSelectedGameobject;
                    _tempSelectedGameobject = selected;
                }
            } 
            
        }

        protected override void Awake()
        {
            base.Awake();
            // Started only here, so this loop is created once for the component's lifetime.
            StartCoroutine(TrySelectFirstObject());
        }

        /// <summary>
        /// Sets first objects that will be selected, in order
        /// Can be usefull to define an initial selection at runtime
        /// For instance, it can be used to prioritize button selection when pressing RB/LB and then D-Pad instead of binding the inputs together
        /// </summary>
        /// <param name="gameobjects"></param>
        public void SetFirstGameobjects(GameObject[] gameobjects)
        {
            _additionalFirstSelectedGameObjects = gameobjects;
        }

        /// <summary>
        /// Passing checkActivity false allows selecting objects that are inactive in the hierarchy;
        /// in every case the target needs an interactable Selectable.
        /// </summary>
        public void SelectFirstGameobject(bool checkActivity = true)
        {
            var firstSelectedGameobject = EventSystem.current.firstSelectedGameObject;

            if(firstSelectedGameobject != null)
			{
                var selectableObject = firstSelectedGameobject.GetComponent<Selectable>();
                if (selectableObject != null && selectableObject.interactable)
                {
                    if (firstSelectedGameobject.activeInHierarchy || !checkActivity)
                    {
                        EventSystem.current.SetSelectedGameObject(firstSelectedGameobject);
                        return;

                    }
                }
            }

            
            // Reached when the first object is missing, has no interactable Selectable, or fails
            // the activity check.
            TrySelectAdditionalGameobject(checkActivity);
        }

        private IEnumerator TrySelectFirstObject()
        {
            while(true)
			{
                // Yields before each check, so the first attempt happens one frame after Awake.
                yield return null;

                if (!IsSelectingFirstGameobjectBlocked)
                {
                    // Player 0 is cached as soon as input is ready; until then, every frame is
                    // skipped.
                    if (_player == null && ReInput.isReady) _player = ReInput.players?.GetPlayer(0);

                    // Can't do anything without a player
                    if (_player == null) continue;

                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        // Discrete moves
                        if (_player.GetButtonDown("Move Vertical") || _player.GetButtonDown("DPadUp") ||
                           _player.GetNegativeButtonDown("Move Vertical") || _player.GetButtonDown("DPadDown") ||
                           _player.GetButtonDown("Move Horizontal") || _player.GetButtonDown("DPadLeft") ||
                           _player.GetNegativeButtonDown("Move Horizontal") || _player.GetButtonDown("DPadRight"))
                        {
                            SelectFirstGameobject();

                        }
                    }
                }
            }
        }

        private void TrySelectAdditionalGameobject(bool checkActivity = true)
        {
            if (_additionalFirstSelectedGameObjects != null)
			{
                // The first candidate that passes wins; if none pass, the selection stays empty.
                foreach (var gameObject in _additionalFirstSelectedGameObjects)
                {
                    if(gameObject != null)
					{
                        var selectableObject = gameObject.GetComponent<Selectable>();
                        if (selectableObject.interactable)
                        {
                            if (gameObject.activeInHierarchy || !checkActivity)
                            {
                                EventSystem.current.SetSelectedGameObject(gameObject);
                                return;
                            }
                        }

                    }
                }
            }
        }
    }
}
