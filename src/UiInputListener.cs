/*
 * Keeps a priority queue of UiInputContext objects and makes its first entry the active one. On a
 * switch, the previous context is disabled with its selection saved, the new one is enabled, and
 * the cursor and EventSystem selection are set up for the current device. A hidden persistent
 * GameObject created after the first scene load drives it. That object forwards Update to the
 * active context and clears ContextChanged a few frames after each switch; until then, context
 * updates and InputAction queries stay silent. Device changes and focus changes run the same
 * cursor and selection setup again.
 */
using System;
using UnityEngine;
using Cinemachine;
using UnityEngine.EventSystems;
using Rewired;
using PriorityQueue;
using UnityEngine.UI;

public class UiInputListener : MonoBehaviour
{
        /// <summary>
        /// Set only through ChangeContext.
        /// </summary>
        private static UiInputContext _activeContext;
        private static Controller _activeDevice;

        private static StablePriorityQueueLifo<UiInputContext> _contexts = new StablePriorityQueueLifo<UiInputContext>(100);
        /// <summary>
        /// Once set, RegisterContext and UnregisterContext do nothing, so contexts torn down during
        /// shutdown leave the queue alone.
        /// </summary>
        private static bool _applicationQuitting = false;

        /// <summary>
        /// While true, the active context gets no Update calls; InputAction queries themselves are
        /// not affected.
        /// </summary>
        public static bool PauseInput;

        public static bool ContextChanged { get; private set; }
        
        public static UiInputContext ActiveContext
        {
            get
            {
                return UiInputListener._activeContext;
            }
        }

        public static event Action ActiveContextChanged;
        
        /// <summary>
        /// Runs once after the first scene loads, creating the listener; DontDestroyOnLoad in Awake
        /// keeps it across later scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void Initialize()
        {
                GameObject go = new GameObject("InputListener");
                go.hideFlags = (HideFlags.DontSave | HideFlags.NotEditable | HideFlags.HideInHierarchy);
                go.AddComponent<UiInputListener>();
        }

        private void Awake()
        {
                DontDestroyOnLoad(this);
                hideFlags = (HideFlags.DontSave | HideFlags.NotEditable | HideFlags.HideInHierarchy);
        }

        private void Start()
        {
                ReInput.controllers.AddLastActiveControllerChangedDelegate(new ActiveControllerChangedDelegate(this.OnActiveDeviceChanged));
                _activeDevice = ReInput.controllers.GetLastActiveController();
                UiInputListener.HandleCurrentContext();
        }

        private void OnDestroy()
        {
                // Delegates compare equal by target and method, so the new delegate instance
                // removes the one added in Start.
                ReInput.controllers.RemoveLastActiveControllerChangedDelegate(new ActiveControllerChangedDelegate(this.OnActiveDeviceChanged));
        }

        private void OnApplicationQuit()
        {
                _applicationQuitting = true;
        }

        private void Update()
        {
                // Skips the context while input is paused, during the post-switch window, or when
                // no context is active.
                if (PauseInput || ContextChanged || UiInputListener._activeContext == null)
                        return;
                UiInputListener._activeContext.Update();
        }

        /// <summary>
        /// Worked example: ChangeContext in frame N resets this to 0. LateUpdate raises it to 1 in
        /// frame N and to 2 in frame N+1, and clears ContextChanged in frame N+2. Updates in frames
        /// N+1 and N+2 are therefore suppressed, and input flows again from frame N+3.
        /// </summary>
        private static int _contextChangedCounter = 0;
        private void LateUpdate()
        {
            if (_contextChangedCounter > 1)
                ContextChanged = false;
            else
                _contextChangedCounter++;
        }

        /// <summary>
        /// Runs on both focus gain and focus loss.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
                UiInputListener.HandleCurrentContext();
        }

        /// <summary>
        /// ActiveContextChanged is raised here even though the context itself has not changed.
        /// </summary>
        private void OnActiveDeviceChanged(Controller device)
        {
                _activeDevice = device;
                UiInputListener.HandleCurrentContext();

                if (UiInputListener.ActiveContextChanged != null)
                        UiInputListener.ActiveContextChanged();
        }

        /// <summary>
        /// A context that is already queued is removed and enqueued again, which places it by its
        /// priority once more. The current context saves its selection and is disabled before the
        /// queue's first entry is enabled. If that first entry is the same context, its actions are
        /// unregistered and then registered again, raising both events.
        /// </summary>
        public static void RegisterContext(UiInputContext context)
        {
                if (_applicationQuitting)
                        return;
                        
                if (_contexts.Contains(context))
                {
                        _contexts.Remove(context);
                }
                
                _contexts.Enqueue(context, context.ContextPriority);

                if (UiInputListener._activeContext != null)
                {
                        UiInputListener._activeContext.LastSelected = EventSystem.current?.currentSelectedGameObject;   
                        UiInputListener._activeContext.Disable();
                }

                UiInputContext newContext = _contexts.First;
                newContext.Enable();
                UiInputListener.ChangeContext(newContext);
        }

        /// <summary>
        /// The removed context loses its saved selection and is disabled even if it was not active.
        /// The queue's first entry is then enabled and reactivated, which restarts the suppression
        /// window; an empty queue leaves no active context.
        /// </summary>
        public static void UnregisterContext(UiInputContext context)
        {
                if (_applicationQuitting)
                        return;
                      
                if (context == null)
                        return;
                        
                if (_contexts.Contains(context))
                        _contexts.Remove(context);

                context.LastSelected = null;
                context.Disable();
                
                UiInputContext next = _contexts.Count > 0 ? _contexts.First : null;
                next?.Enable();
                UiInputListener.ChangeContext(next);
        }

        private static void ChangeContext(UiInputContext context)
        {
                // Set before HandleCurrentContext so the cursor and selection setup uses the new
                // context.
                UiInputListener._activeContext = context;
                UiInputListener.HandleCurrentContext();
                
                ContextChanged = true;
                _contextChangedCounter = 0;

                if (UiInputListener.ActiveContextChanged != null)
                    UiInputListener.ActiveContextChanged();
        }

        public static void RefreshCurrent()
        {
                UiInputListener.HandleCurrentContext();
        }

        /// <summary>
        /// Shows the cursor unless the device is a joystick; a null device counts as not a
        /// joystick. In exclusive or windowed fullscreen the cursor is confined. Without a joystick
        /// or without a context, the selection is cleared, except while the EventSystem is already
        /// inside a selection change, and navigation events stay on. With a joystick and a context,
        /// the context's selection is applied.
        /// </summary>
        private static void HandleCurrentContext()
        {
            if (_activeDevice == null)
                _activeDevice = ReInput.controllers.GetLastActiveController();

            CursorLockMode lockState = CursorLockMode.None;

            Cursor.visible = _activeDevice?.type != ControllerType.Joystick;
            if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen || Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
                lockState = CursorLockMode.Confined;

            if (_activeDevice?.type != ControllerType.Joystick || _activeContext == null)
            {
                Cursor.lockState = lockState;
                if(EventSystem.current != null)
                {
                    EventSystem.current.firstSelectedGameObject = null;
                    if (!EventSystem.current.alreadySelecting)
                        EventSystem.current.SetSelectedGameObject(null);
                    EventSystem.current.sendNavigationEvents = true;
                }
            }
            else
            {
                if (_activeContext != null)
                {
                    // LastSelected is used only when FirstToSelect is also set. With FirstToSelect
                    // null the result is null even if LastSelected exists, and with LastSelected
                    // null it falls back to FirstToSelect.
                    var selectedGameObject = _activeContext.LastSelected != null && _activeContext.FirstToSelect != null
                                                 ? _activeContext.LastSelected
                                                 : _activeContext.FirstToSelect;
                    if (EventSystem.current != null)
                    {
                        EventSystem.current.firstSelectedGameObject = selectedGameObject;
                        EventSystem.current.SetSelectedGameObject(selectedGameObject);
                        if (selectedGameObject != null)
                        {
                            Selectable component = selectedGameObject.GetComponent<Selectable>();
                            // Called directly with null event data after SetSelectedGameObject.
                            if (component != null)
                                component.OnSelect(null);
                        }

                        // Navigation events are sent only while the context hides the cursor.
                        EventSystem.current.sendNavigationEvents = _activeContext.HideCursor;
                    }

                    // A cursor-hiding context locks the cursor; otherwise the fullscreen confine
                    // rule applies.
                    Cursor.lockState = _activeContext.HideCursor ? CursorLockMode.Locked : lockState;
                }
            }
        }

        public static void RefreshSettings()
        {
            HandleCurrentContext();
        }

        /// <summary>
        /// Drops every ActiveContextChanged subscriber, empties the queue and turns PauseInput off
        /// before reapplying the cursor setup.
        /// </summary>
        public static void ClearContexts()
        {
            ActiveContextChanged = null;
            _contexts.Clear();
            PauseInput = false;
            HandleCurrentContext();
        }
}
