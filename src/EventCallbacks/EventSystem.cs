/*
 * Typed publish/subscribe bus. A static dictionary maps each event class to one EventSystem<T>,
 * which Register or Unregister creates on first use. RaiseEvent finds that instance and calls
 * FireEvent, which invokes the combined delegate. An event raised before any Register or
 * Unregister call for its type is dropped without error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventCallbacks
{
    public class EventSystem
    {
        private static Dictionary<Type, EventSystem> _systems = new Dictionary<Type, EventSystem>();

        public static void Register<T>(Action<T> listener) where T : EventInfo
        {
            var eventType = typeof(T);

            if (_systems == null) _systems = new Dictionary<Type, EventSystem>();

            // A missing key and a null entry are treated the same way: a fresh EventSystem<T> is
            // stored.
            if (!_systems.ContainsKey(eventType) || _systems[eventType] == null)
                _systems[eventType] = new EventSystem<T>();

            ((EventSystem<T>)_systems[eventType]).RegisterListener(listener);
        }

        public static void Unregister<T>(Action<T> listener) where T : EventInfo
        {
            var eventType = typeof(T);

            if (_systems == null) _systems = new Dictionary<Type, EventSystem>();

            // Unregistering before any Register still creates an empty system, so later raises of
            // this type find it but call nothing.
            if (!_systems.ContainsKey(eventType) || _systems[eventType] == null)
                _systems[eventType] = new EventSystem<T>();

            ((EventSystem<T>)_systems[eventType]).UnregisterListener(listener);
        }

        public static void RaiseEvent<T>(T eventInfo) where T : EventInfo
        {
            // The key is the compile-time T, so an event passed through a base-class variable
            // reaches only that base type's listeners.
            var eventType = typeof(T);

            _systems.TryGetValue(eventType, out var eventSystem);
            if (eventSystem == null)
            {
                return;
            }

            ((EventSystem<T>)_systems[eventType]).FireEvent(eventInfo);
        }
    }

    public class EventSystem<T> : EventSystem where T : EventInfo
    {
        /// <summary>
        /// Keyed by typeof(T), so this dictionary holds at most one entry: the multicast delegate.
        /// </summary>
        private Dictionary<Type, Action<T>> _eventListeners;

        public void RegisterListener(Action<T> listener)
        {
            if (_eventListeners == null) _eventListeners = new Dictionary<Type, Action<T>>();

            var eventType = typeof(T);
            if (!_eventListeners.ContainsKey(eventType))
            {
                _eventListeners[eventType] = listener;
            }
            else
            {
                // Delegate addition appends, so registering the same method twice makes it run
                // twice per event.
                _eventListeners[eventType] += listener;
            }
        }

        public void UnregisterListener(Action<T> listener)
        {
            if (_eventListeners == null) _eventListeners = new Dictionary<Type, Action<T>>();

            var eventType = typeof(T);
            // Delegate removal takes off one occurrence. When the last listener goes, the stored
            // value becomes null and FireEvent returns early.
            if (_eventListeners.ContainsKey(eventType)) _eventListeners[eventType] -= listener;
        }

        public void FireEvent(T eventInfo)
        {
            var type = typeof(T);
            _eventListeners.TryGetValue(type, out var eventAction);

            if (eventAction == null) return;

            _eventListeners[type]?.Invoke(eventInfo);
        }
    }
}
