/*
 * Polls the keyboard each frame on a single shared component and passes key down, held and up
 * changes on in two ways: through three broadcast events that receive the key, and through per-key
 * callback lists held in three dictionaries. The dictionaries start null and are created by the
 * first Register or Unregister call that touches them. Update skips polling entirely while every
 * dictionary is empty or null and no event has a subscriber. Awake must run before Update, because
 * Update iterates the key array that Awake fills. The IsAny queries read Input directly and do not
 * depend on any registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    public class InputManager : SingletonMonoBehaviour<InputManager>
    {
        public event Action<KeyCode> KeyDown;
        public event Action<KeyCode> KeyPressed;
        public event Action<KeyCode> KeyUp;

        /// <summary>
        /// Holds every value of the KeyCode enum, so each Update checks every defined key once per
        /// frame whenever anything is registered.
        /// </summary>
        private KeyCode[] _keyCodes;
        /// <summary>
        /// Maps a key to callbacks run on the frame it goes down. A list can hold the same delegate
        /// more than once, and each copy is invoked, so registering a callback twice makes it run
        /// twice per frame. Keys whose list becomes empty are removed.
        /// </summary>
        private Dictionary<KeyCode, List<Action>> _registeredKeyDownCallbacks;
        private Dictionary<KeyCode, List<Action>> _registeredKeyPressedCallbacks;
        private Dictionary<KeyCode, List<Action>> _registeredKeyUpCallbacks;

        /// <summary>
        /// When set from the Inspector, logs each key on the frame it goes down, before any
        /// callbacks run.
        /// </summary>
        [SerializeField] private bool _debugMode = false;

        protected override void Awake()
        {
            base.Awake();

            _keyCodes = (KeyCode[]) Enum.GetValues(typeof(KeyCode));
        }

        private void Update()
        {
            // Avoids the full per-key scan on frames where no listener exists; this depends on the
            // Remove helpers deleting empty entries.
            if (!AnyRegisteredCallbacks()) return;

            foreach (KeyCode keyCode in _keyCodes)
            {
                if (_debugMode)
                {
                    if (Input.GetKeyDown(keyCode)) Debug.Log("Key down: " + keyCode); 
                }
                
                // The three checks are independent and run in this order. On the first frame of a
                // press, GetKeyDown and GetKey are both true, so down handlers run and then held
                // handlers run for the same key.
                if (Input.GetKeyDown(keyCode))
                {
                    KeyDown?.Invoke(keyCode);
                    CallCallbackOfKeyCode(keyCode, _registeredKeyDownCallbacks);
                }
                if (Input.GetKey(keyCode))
                {
                    KeyPressed?.Invoke(keyCode);
                    CallCallbackOfKeyCode(keyCode, _registeredKeyPressedCallbacks);
                }
                if (Input.GetKeyUp(keyCode))
                {
                    KeyUp?.Invoke(keyCode);
                    CallCallbackOfKeyCode(keyCode, _registeredKeyUpCallbacks);
                }
            }
        }

        /// <summary>
        /// The same callback is attached to each listed key. Calling this with no keys does
        /// nothing.
        /// </summary>
        public void RegisterKeyDownCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) AddCallbackToKeyCode(keyCode, callback, ref _registeredKeyDownCallbacks);
        }

        public void RegisterKeyPressedCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) AddCallbackToKeyCode(keyCode, callback, ref _registeredKeyPressedCallbacks);
        }

        public void RegisterKeyUpCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) AddCallbackToKeyCode(keyCode, callback, ref _registeredKeyUpCallbacks);
        }

        /// <summary>
        /// Removes a single occurrence per key, so a callback registered twice still runs once more
        /// after one call.
        /// </summary>
        public void UnregisterKeyDownCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveCallbackFromKeyCode(keyCode, callback, ref _registeredKeyDownCallbacks);
        }

        public void UnregisterKeyPressedCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveCallbackFromKeyCode(keyCode, callback, ref _registeredKeyPressedCallbacks);
        }

        public void UnregisterKeyUpCallback(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveCallbackFromKeyCode(keyCode, callback, ref _registeredKeyUpCallbacks);
        }

        /// <summary>
        /// Removes every occurrence of the callback, but only from the keys listed.
        /// </summary>
        public void UnregisterAllKeyDownCallbacks(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveAllCallbacksFromKeyCode(keyCode, callback, ref _registeredKeyDownCallbacks);
        }

        public void UnregisterAllKeyPressedCallbacks(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveAllCallbacksFromKeyCode(keyCode, callback, ref _registeredKeyPressedCallbacks);
        }

        public void UnregisterAllKeyUpCallbacks(Action callback, params KeyCode[] keyCodes)
        {
            foreach (var keyCode in keyCodes) RemoveAllCallbacksFromKeyCode(keyCode, callback, ref _registeredKeyUpCallbacks);
        }

        /// <summary>
        /// Removes every occurrence of each callback from every key in the down dictionary,
        /// regardless of which keys it was registered on.
        /// </summary>
        public void UnregisterAllKeyDownCallbacks(params Action[] callbacks)
        {
            foreach (var callback in callbacks) RemoveAllCallbacks(callback, ref _registeredKeyDownCallbacks);
        }

        public void UnregisterAllKeyPressedCallbacks(params Action[] callbacks)
        {
            foreach (var callback in callbacks) RemoveAllCallbacks(callback, ref _registeredKeyPressedCallbacks);
        }

        public void UnregisterAllKeyUpCallbacks(params Action[] callbacks)
        {
            foreach (var callback in callbacks) RemoveAllCallbacks(callback, ref _registeredKeyUpCallbacks);
        }


        /// <summary>
        /// Returns true as soon as one key matches and false for an empty array. For example, with
        /// (A, B) and only B pressed this frame, i=0 gives false and i=1 gives true.
        /// </summary>
        public bool IsAnyKeyDown(params KeyCode[] keyCodes)
        {
            bool anyKeyDown = false;

            for (int i = 0; i < keyCodes.Length; i++)
            {
                anyKeyDown = Input.GetKeyDown(keyCodes[i]);
                if (anyKeyDown) break;
            }

            return anyKeyDown;
        }

        public bool IsAnyKeyPressed(params KeyCode[] keyCodes)
        {
            bool anyKeyPressed = false;

            for (int i = 0; i < keyCodes.Length; i++)
            {
                anyKeyPressed = Input.GetKey(keyCodes[i]);
                if (anyKeyPressed) break;
            }

            return anyKeyPressed;
        }

        public bool IsAnyKeyUp(params KeyCode[] keyCodes)
        {
            bool anyKeyUp = false;

            for (int i = 0; i < keyCodes.Length; i++)
            {
                anyKeyUp = Input.GetKeyUp(keyCodes[i]);
                if (anyKeyUp) break;
            }

            return anyKeyUp;
        }

        /// <summary>
        /// True if any listed key is going down, being held or being released this frame.
        /// </summary>
        public bool IsAnyKeyUsed(params KeyCode[] keyCodes)
        {
            bool anyKeyUsed = false;

            for (int i = 0; i < keyCodes.Length; i++)
            {
                anyKeyUsed = Input.GetKeyDown(keyCodes[i]) || Input.GetKey(keyCodes[i]) || Input.GetKeyUp(keyCodes[i]);
                if (anyKeyUsed) break;
            }

            return anyKeyUsed;
        }

        /// <summary>
        /// Copies the list into an array before invoking. A callback that registers or unregisters
        /// during the call then cannot change which callbacks run this frame, and removing the key
        /// entry does not disturb the loop.
        /// </summary>
        private void CallCallbackOfKeyCode(KeyCode keyCode, Dictionary<KeyCode, List<Action>> targetDictionary)
        {
            if (targetDictionary == null) return;
            
            if (targetDictionary.ContainsKey(keyCode))
            {
                var eventsArray = new Action[targetDictionary[keyCode].Count];
                targetDictionary[keyCode].CopyTo(eventsArray, 0);

                for (int i = 0; i < eventsArray.Length; i++)
                {
                    eventsArray[i].Invoke();
                }
            }
        }

        /// <summary>
        /// The dictionary is passed by ref so that a lazily created dictionary is stored back into
        /// the field.
        /// </summary>
        private void AddCallbackToKeyCode(KeyCode keyCode, Action callback, ref Dictionary<KeyCode, List<Action>> targetDictionary)
        {
            if (targetDictionary == null) targetDictionary = new Dictionary<KeyCode, List<Action>>();
            
            if (!targetDictionary.ContainsKey(keyCode))
            {
                targetDictionary.Add(keyCode, new List<Action>());
            }
            
            targetDictionary[keyCode].Add(callback);
        }

        /// <summary>
        /// List.Remove drops only the first delegate that is equal to the callback. An emptied list
        /// is removed so that AnyRegisteredCallbacks can return false.
        /// </summary>
        private void RemoveCallbackFromKeyCode(KeyCode keyCode, Action callback, ref Dictionary<KeyCode, List<Action>> targetDictionary)
        {
            if (targetDictionary == null) targetDictionary = new Dictionary<KeyCode, List<Action>>();
            
            if (targetDictionary.ContainsKey(keyCode))
            {
                targetDictionary[keyCode].Remove(callback);
                if (targetDictionary[keyCode].Count == 0) targetDictionary.Remove(keyCode);
            }
            
        }

        private void RemoveAllCallbacksFromKeyCode(KeyCode keyCode, Action callback, ref Dictionary<KeyCode, List<Action>> targetDictionary)
        {
            if (targetDictionary == null) targetDictionary = new Dictionary<KeyCode, List<Action>>();

            if (targetDictionary.ContainsKey(keyCode))
            {
                // Remove returns false once no equal delegate is left, which ends the loop.
                while (targetDictionary[keyCode].Remove(callback)) { }
                if (targetDictionary[keyCode].Count == 0) targetDictionary.Remove(keyCode);
            }
            
        }

        private void RemoveAllCallbacks(Action callback, ref Dictionary<KeyCode, List<Action>> targetDictionary)
        {
            if (targetDictionary == null) targetDictionary = new Dictionary<KeyCode, List<Action>>();
            
            // Empty keys are collected and removed after the loop, because removing entries from a
            // Dictionary while enumerating it throws InvalidOperationException. Changing the list
            // values does not.
            List<KeyCode> toBeRemoved = new List<KeyCode>(targetDictionary.Count);
            foreach (var record in targetDictionary)
            {
                while (record.Value.Remove(callback)) { }
                if (record.Value.Count == 0) toBeRemoved.Add(record.Key);
            }
            foreach (KeyCode keyCode in toBeRemoved)
            {
                targetDictionary.Remove(keyCode);
            }
        }

        private bool AnyRegisteredCallbacks()
        {
            // Checks Count rather than only non-null, because the Unregister methods can create
            // empty dictionaries.
            bool anyRegistered = (_registeredKeyDownCallbacks != null && _registeredKeyDownCallbacks.Count > 0) 
                                 || (_registeredKeyPressedCallbacks != null && _registeredKeyPressedCallbacks.Count > 0) 
                                 || (_registeredKeyUpCallbacks != null && _registeredKeyUpCallbacks.Count > 0) 
                                 || (KeyDown != null || KeyPressed != null || KeyUp != null);
            return anyRegistered;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clearing the events releases references to all subscribers held by this component.
            KeyDown = null;
            KeyPressed = null;
            KeyUp = null;
            _keyCodes = null;
            _registeredKeyDownCallbacks = null;
            _registeredKeyPressedCallbacks = null;
            _registeredKeyUpCallbacks = null;
        }
    }
}
