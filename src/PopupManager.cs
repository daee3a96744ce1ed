/*
 * Tracks open popups in a list whose last entry is the top, and keeps the shared background
 * directly beneath that top popup. Spawnable popups come from prefabs loaded from Resources into a
 * pool. Unique popups, serialized or found under the container, are reused per type through
 * GetWindow. QueuePopup shows a unique popup at once when nothing is open or queued; otherwise it
 * enqueues it. ClosePopup removes the popup, updates the background and then opens one queued
 * popup if none remains open.
 */
using UnityEngine.EventSystems;
using CoreGame;
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Tools;
using UnityEngine;

public class PopupManager : SingletonMonoBehaviour<PopupManager>
{
	public static event Action<IPopup> PopupOpened;
	public static event Action<IPopup> PopupClosed;

    [SerializeField] private PopupBase[] _uniqueWindows = new PopupBase[0];
    [SerializeField] private string _popupsResourcePath = "UI/Popups";

    [Space(10)]
    [SerializeField] private Transform _popupsContainer;
    [SerializeField] private GameObject _background;

    /// <summary>
    /// Prefabs keyed by concrete type, keeping only the first asset found for each type.
    /// </summary>
    private Dictionary<Type, IPopup> _spawnablePopupPrefabs = new Dictionary<Type, IPopup>();
    /// <summary>
    /// Reused instances keyed by concrete type, with at most one per type.
    /// </summary>
    private Dictionary<Type, IPopup> _uniquePopups = new Dictionary<Type, IPopup>();
    private ObjectPool<PopupBase> _popupsPool = new ObjectPool<PopupBase>();

    /// <summary>
    /// Kept in opening order. The last element is what IsTopPopup and HandleBackground treat as the
    /// top.
    /// </summary>
    private List<IPopup> _openedPopups = new List<IPopup>();
    /// <summary>
    /// First in, first out; entries wait until no popup is open.
    /// </summary>
    private Queue<QueuedPopupData> _queuedPopups = new Queue<QueuedPopupData>(4);

    private bool _initialized;

    public static bool HasOpenWindow => Instance._openedPopups.Any();

    protected override void Awake()
    {
        base.Awake();
        InitializePopups();
    }

    private void Update()
    {
        HandleInputs();
    }

    /// <summary>
    /// Initialization of all available popups.
    /// </summary>
    private void InitializePopups()
    {
        // This guard makes repeated calls from CreatePopup, GetWindow and QueuePopupType do
        // nothing after the first run.
        if (_initialized)
            return;

        var popupPrefabs = Resources.LoadAll<PopupBase>(_popupsResourcePath);
        foreach (var popup in popupPrefabs)
        {
            var type = popup.GetType();
            // No duplicated popups
            if (_spawnablePopupPrefabs.ContainsKey(type))
                Debug.LogWarning($"Duplicate popup type detected: {popup.name}");
            else
                _spawnablePopupPrefabs[type] = popup;
        }

        foreach (var popup in _uniqueWindows)
        {
            if (popup == null)
                continue;

            var type = popup.GetType();
            // No duplicated popups
            if (_uniquePopups.ContainsKey(type))
                Debug.Log($"Duplicate unique popup detected: {popup}");
            else
                _uniquePopups.Add(type, popup);

            // Closes unique popup placed outside of _popup_container:
            popup.Close();
        }

        // Only if for some reason assets count in resources and in scene container doesn't be equal
        var popupsInContainer = _popupsContainer.GetComponentsInChildren<PopupBase>(true);
        foreach (var popup in popupsInContainer)
        {
            var type = popup.GetType();
            // Container children add types missing from the serialized list. An entry already
            // registered for that type keeps its place, but every child is still closed.
            if (!_uniquePopups.ContainsKey(type))
                _uniquePopups.Add(type, popup);
            popup.Close();
        }

        _initialized = true;
    }

    public T CreatePopup<T>() where T : PopupBase
    {
        // An unknown type leaves prefab null, which the overload below logs and answers with null.
        _spawnablePopupPrefabs.TryGetValue(typeof(T), out IPopup prefab);
        return CreatePopup(prefab as PopupBase) as T;
    }

    public T CreatePopup<T>(T popupPrefab) where T : PopupBase
    {
        if (popupPrefab == null)
        {
            Debug.LogError($"No popup prefab set up for type: {typeof(T)}");
            return default;
        }

        InitializePopups();

        var popup = _popupsPool.GetPooledObject(popupPrefab);

        popup.transform.SetParent(_popupsContainer, false);
        popup.transform.SetAsLastSibling();
        popup.transform.localPosition = Vector3.zero;
        // Activated directly rather than through Open, so this path does not lower the ambient
        // volume.
        popup.gameObject.SetActive(true);

        _openedPopups.Add(popup);
        HandleBackground();

        PopupOpened?.Invoke(popup);

        return popup as T;
    }

	// for unique windows only
	public static T GetNewWindow<T>() where T : PopupBase
    {
        return Instance.GetWindow<T>();
    }

    public T GetWindow<T>() where T : PopupBase
    {
        InitializePopups();

        // Returns null when T has no unique instance.
        if (_uniquePopups.TryGetValue(typeof(T), out var result))
        {
            ShowPopupWindow(result);
            return result as T;
        }

        return default(T);
    }

    private void ShowPopupWindow(IPopup popup)
    {
        var popupTransform = popup.GetTransform();
        popupTransform.SetParent(_popupsContainer, false);
        popupTransform.SetAsLastSibling();

        popup.Open();

        // Remove then Add moves an already open popup to the end, making it the top without
        // listing it twice.
        _openedPopups.Remove(popup);
        _openedPopups.Add(popup);
        HandleBackground();

        // check transition at the end
        var transition = popupTransform.GetComponent<IPopupTransition>();
        // With a transition, PopupOpened fires only when the animation completes; without one, it
        // fires at once.
        if (transition != null)
            transition.AnimateIn(() => PopupOpened?.Invoke(popup));
        else
            PopupOpened?.Invoke(popup);
    }

    /// <summary>
    /// Creates queued popup data, which you can add additional actions to, and save for later use.
    /// </summary>
    public static QueuedPopupData QueueNewPopup<T>(Action<IPopup> openAction = null) where T : PopupBase
    {
        return Instance.QueuePopup<T>(openAction);
    }

    public QueuedPopupData QueuePopup<T>(Action<IPopup> openAction = null) where T : PopupBase
    {
        // Immediate display only happens when nothing is queued or open, so queued popups keep
        // their order. The data is marked as shown, so QueueAction runs later actions at once.
        if (_queuedPopups.Count == 0 && !HasOpenWindow)
        {
            var data = new QueuedPopupData(GetWindow<T>(), null, true);
            openAction?.Invoke(data.Popup);
            return data;
        }
        else
        {
            return QueuePopupType<T>(openAction);
        }
    }

    /// <summary>
    /// Adds the popup to the back of the queued popup list.
    /// </summary>
    private QueuedPopupData QueuePopupType<T>(Action<IPopup> openAction) where T : PopupBase
    {
        InitializePopups();

        if (_uniquePopups.TryGetValue(typeof(T), out var result))
        {
            var data = new QueuedPopupData(result, openAction);
            _queuedPopups.Enqueue(data);
            return data;
        }

        // Null when T has no unique instance, so nothing is queued.
        return null;
    }

    private void HandleInputs()
    {
    }

    // Mostly for showing existing popups, but can be used instead of CreatePopup, with overhead resources addressables.
    public void ShowExisting(IPopup popup)
    {
        // This check prevents the same popup from being listed twice.
        if (_openedPopups.Contains(popup))
        {
            Debug.LogWarning($"Trying to show existing popup twice: {popup}");
            return;
        }

        var popupTransform = popup.GetTransform();
        popupTransform.SetParent(_popupsContainer, false);
        popupTransform.SetAsLastSibling();
        popupTransform.localPosition = Vector3.zero;
        popupTransform.localScale = Vector3.one;

        popup.Open();

        _openedPopups.Add(popup);
        PopupOpened?.Invoke(popup);
        HandleBackground();
    }

    public void ClosePopup(IPopup popup)
    {
        // Only a warning; the popup below is still closed and listeners still notified.
        if (_openedPopups.Count == 0)
            Debug.LogWarning($"Closed popup was not opened through PopupManager - {popup}");

        if (_openedPopups.Contains(popup))
            _openedPopups.Remove(popup);

        popup.Close();
        HandleBackground();
        // A queued popup opens only if this close leaves none open. Closing one of two open popups
        // shows nothing from the queue.
        ShowQueuedPopups();
        PopupClosed?.Invoke(popup);
    }

    public bool IsTopPopup(IPopup popup)
    {
        // A popup not in the list gives -1, which equals Count - 1 only when the list is empty. An
        // unlisted popup is therefore top only when nothing is open.
        return _openedPopups.IndexOf(popup) == _openedPopups.Count - 1;
    }

    private void ShowQueuedPopups()
    {
        if (_queuedPopups.Count == 0 || HasOpenWindow)
            return;

        // One queued popup opens per close, and the next waits until that one is closed in turn.
        var popupData = _queuedPopups.Dequeue();
        ShowPopupWindow(popupData.Popup);
        popupData.OpenAction?.Invoke(popupData.Popup);
    }

    private void HandleBackground()
    {
        if (_background == null)
            return;

        if (_openedPopups.Count == 0)
        {
            _background.gameObject.SetActive(false);
            return;
        }

        var topPopup = _openedPopups.Last();
        _background.gameObject.SetActive(topPopup.ShowBackground);
        // Moving the background and then the top popup to the end draws the top popup above the
        // background and all other popups beneath it.
        _background.transform.SetAsLastSibling();
        topPopup.GetTransform().SetAsLastSibling();
    }

    public static void ShowGenericPopup(string popupTitle, string popupDescription, System.Action<int> popupCallback, params PopupGenericButtonType[] buttonsTypes)
		=> Instance.GetWindow<GenericPopup>().ShowPopup(popupTitle, popupDescription, popupCallback, buttonsTypes);

	public static GenericPopup GetGenericPopup() => Instance.GetWindow<GenericPopup>();

	public static void ClearEvents()
    {
		// Static events outlive scene objects, so this drops every subscriber at once.
		PopupOpened = null;
        PopupClosed = null;
    }
}
