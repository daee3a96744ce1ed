// Stand-in for the UnityEngine core module (engine not here): the frame loop that the engine would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only (not a Unity API): the host and the tests drive the frames with it.
    /// A frame: time advances by 1/60 s (scaled), pending scene loads, Start of new behaviours, Update,
    /// Invoke timers, coroutines, LateUpdate, WaitForEndOfFrame coroutines, deferred destroys, input reset.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>When true, an exception in a message or coroutine propagates instead of being logged.</summary>
        public static bool ThrowExceptions { get; set; }

        public static void Step() => Engine.Step();

        /// <summary>Steps until Application.Quit() was called or maxFrames passed; returns the frames run.</summary>
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!Application.QuitRequested && frames < maxFrames)
            {
                Step();
                frames++;
            }
            return frames;
        }

        /// <summary>Steps until the condition holds (checked before each frame) or maxFrames passed; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>For tests: destroys every object (sending OnDisable/OnDestroy), clears scenes and their event handlers, coroutines,
        /// timers and input, and resets time, screen, cursor and the quit flag. Loaded assets stay loaded (one object an asset, as
        /// the game's tables hold them).</summary>
        public static void Reset() => Engine.Reset();
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> _timedDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        private static bool _initialized;

        /// <summary>Raised by Reset, for the other stand-ins' state that the frame loop does not hold (fed input).</summary>
        internal static event Action Resetting;

        internal static void Step()
        {
            // RuntimeInitializeOnLoadMethod methods run on the first Step. Reset clears this flag,
            // so they run again on the first Step after each Reset.
            if (!_initialized)
            {
                _initialized = true;
                // Only the BeforeSceneLoad and AfterSceneLoad kinds are called here, and both run
                // before SceneManager.ProcessPending below, so AfterSceneLoad methods run before
                // that frame's pending scene load, unlike Unity, which calls them after the first
                // scene has loaded; methods marked with any other load type are not called by this
                // loop.
                RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
                RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
            }
            Time.Advance();
            SceneManager.ProcessPending();
            // Step sends no FixedUpdate, unlike Unity's loop, which runs fixed updates before
            // Update.
            RunStarts();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && mb.isActiveAndEnabled)
                {
                    mb._update ??= MakeAction(mb, "Update");
                    Safe(mb._update);
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && mb.isActiveAndEnabled)
                {
                    mb._lateUpdate ??= MakeAction(mb, "LateUpdate");
                    Safe(mb._lateUpdate);
                }
            }
            RunCoroutines(true);
            RunDestroys();
            _behaviours.RemoveAll(b => b._destroyed);
            Input.EndFrame();
        }

        internal static void Reset()
        {
            bool throwing = EngineLoop.ThrowExceptions;
            // Exceptions from OnDisable or OnDestroy during the teardown are logged instead of
            // thrown even when ThrowExceptions is set, so one failing handler cannot stop the
            // lists below from being cleared; the caller's setting is restored right after.
            EngineLoop.ThrowExceptions = false;
            foreach (GameObject root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            EngineLoop.ThrowExceptions = throwing;
            Roots.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _timedDestroy.Clear();
            _invokes.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.ResetInput();
            Resetting?.Invoke();
            Screen.Reset();
            Cursor.Reset();
            Application.QuitRequested = false;
            Application.ResetPaths();
            _initialized = false;
        }

        private static List<MethodInfo> _initializers;
        private static int _scannedAssemblies;

        /// <summary>Calls the static methods marked [RuntimeInitializeOnLoadMethod] of the given load type.</summary>
        private static void RunInitializers(RuntimeInitializeLoadType loadType)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // The list of marked methods is cached and rebuilt only when the count of loaded
            // assemblies changes; dynamic assemblies and those whose names start with System,
            // Microsoft or xunit are not scanned.
            if (_initializers == null || assemblies.Length != _scannedAssemblies)
            {
                _initializers = new List<MethodInfo>();
                _scannedAssemblies = assemblies.Length;
                foreach (Assembly asm in assemblies)
                {
                    string n = asm.GetName().Name ?? string.Empty;
                    if (asm.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit"))
                    {
                        continue;
                    }
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                            {
                                _initializers.Add(m);
                            }
                        }
                    }
                }
            }
            foreach (MethodInfo m in _initializers)
            {
                if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == loadType)
                {
                    try
                    {
                        m.Invoke(null, null);
                    }
                    catch (Exception e)
                    {
                        HandleException(e);
                    }
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._started && mb._awoken && mb.isActiveAndEnabled)
                    {
                        mb._started = true;
                        any = true;
                        SendMessageTo(mb, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (!_messages.TryGetValue((type, name), out MethodInfo m))
            {
                m = FindMethod(type, name, 0);
                _messages[(type, name)] = m;
            }
            return m;
        }

        private static Action MakeAction(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null)
            {
                return () => { };
            }
            if (m.ReturnType == typeof(void))
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
            }
            return () => m.Invoke(mb, null);
        }

        private static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        internal static void HandleException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            if (EngineLoop.ThrowExceptions)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            Debug.LogException(e);
        }

        /// <summary>Calls a parameterless message; an IEnumerator result runs as a coroutine (Start, OnEnable...).</summary>
        private static void SendMessageTo(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(mb, null);
                if (result is IEnumerator routine && mb.isActiveAndEnabled)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        internal static void SendAssetMessage(ScriptableObject so, string name)
        {
            MethodInfo m = FindMessage(so.GetType(), name);
            if (m != null)
            {
                try
                {
                    m.Invoke(so, null);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }
        }

        internal static void SendToAll(string name)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._awoken)
                {
                    SendMessageTo(mb, name);
                }
            }
        }

        // ---- lifecycle ----

        internal static void RegisterRoot(GameObject go) => Roots.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c._gameObject.IsLive)
            {
                _behaviours.Add(mb);
                if (c._gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
        }

        /// <summary>Makes a silently built (cloned or loaded) subtree live and sends Awake/OnEnable if it is active.</summary>
        internal static void MakeLive(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                go._template = false;
                go._destroyed = false;
                foreach (Component c in go._components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        _behaviours.Add(mb);
                    }
                }
            }
            if (root._transform._parent == null)
            {
                root._scene = SceneManager.ActiveSceneHandle;
                Roots.Add(root);
            }
            if (root.activeInHierarchy)
            {
                HierarchyActiveChanged(root, true);
            }
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                SendMessageTo(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnableSent && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                mb._onEnableSent = true;
                SendMessageTo(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb._onEnableSent)
            {
                mb._onEnableSent = false;
                SendMessageTo(mb, "OnDisable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.IsLive)
            {
                return;
            }
            foreach (GameObject node in ActiveSubtree(go))
            {
                if (node.activeInHierarchy != nowActive)
                {
                    continue;
                }
                foreach (Component c in node._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed)
                    {
                        if (nowActive)
                        {
                            Activate(mb);
                        }
                        else
                        {
                            StopCoroutines(mb, _ => true);
                            Deactivate(mb);
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb._gameObject != null && mb._gameObject.IsLive && mb._awoken && mb._gameObject.activeInHierarchy)
            {
                if (mb._enabled)
                {
                    Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                }
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go._transform._children.ToArray())
            {
                foreach (GameObject g in Subtree(child._gameObject))
                {
                    yield return g;
                }
            }
        }

        private static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    foreach (GameObject g in ActiveSubtree(child._gameObject))
                    {
                        yield return g;
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject root in Roots.ToArray())
            {
                foreach (Object o in FindIn(root, type, includeInactive))
                {
                    yield return o;
                }
            }
        }

        private static IEnumerable<Object> FindIn(GameObject go, Type type, bool includeInactive)
        {
            if (go._destroyed || !go.IsLive || (!includeInactive && !go._activeSelf))
            {
                yield break;
            }
            if (type.IsInstanceOfType(go))
            {
                yield return go;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                foreach (Object o in FindIn(child._gameObject, type, includeInactive))
                {
                    yield return o;
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                _timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
            else if (!_pendingDestroy.Contains(obj))
            {
                _pendingDestroy.Add(obj);
            }
        }

        private static void RunDestroys()
        {
            for (int i = _timedDestroy.Count - 1; i >= 0; i--)
            {
                if (Time.time >= _timedDestroy[i].Value)
                {
                    ScheduleDestroy(_timedDestroy[i].Key, 0f);
                    _timedDestroy.RemoveAt(i);
                }
            }
            while (_pendingDestroy.Count > 0)
            {
                Object obj = _pendingDestroy[0];
                _pendingDestroy.RemoveAt(0);
                if (!obj._destroyed)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed; destroying its GameObject instead would be.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb && c._gameObject.IsLive)
                    {
                        StopCoroutines(mb, _ => true);
                        CancelInvoke(mb, null);
                        Deactivate(mb);
                        if (mb._awoken)
                        {
                            SendMessageTo(mb, "OnDestroy");
                        }
                    }
                    c._destroyed = true;
                    c._gameObject._components.Remove(c);
                    break;
                case ScriptableObject so:
                    SendAssetMessage(so, "OnDisable");
                    SendAssetMessage(so, "OnDestroy");
                    so._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject>(Subtree(go));
            if (go.IsLive)
            {
                if (go.activeInHierarchy)
                {
                    foreach (GameObject node in nodes)
                    {
                        if (node.activeInHierarchy)
                        {
                            foreach (Component c in node._components.ToArray())
                            {
                                if (c is MonoBehaviour mb)
                                {
                                    StopCoroutines(mb, _ => true);
                                    Deactivate(mb);
                                }
                            }
                        }
                    }
                }
                foreach (GameObject node in nodes)
                {
                    foreach (Component c in node._components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb._destroyed)
                        {
                            StopCoroutines(mb, _ => true);
                            CancelInvoke(mb, null);
                            if (mb._awoken)
                            {
                                SendMessageTo(mb, "OnDestroy");
                            }
                        }
                    }
                }
            }
            foreach (GameObject node in nodes)
            {
                node._destroyed = true;
                foreach (Component c in node._components)
                {
                    c._destroyed = true;
                }
            }
            Transform parent = go._transform._parent;
            if (parent != null)
            {
                parent._children.Remove(go._transform);
                go._transform._parent = null;
            }
            Roots.Remove(go);
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            _invokes.Add(new Invocation { Owner = mb, Method = method, Time = Time.time + time });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            _invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));

        private static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (inv.Owner._destroyed)
                {
                    _invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.Time || !inv.Owner._gameObject.activeInHierarchy || !_invokes.Contains(inv))
                {
                    continue;
                }
                _invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.Owner.GetType(), inv.Method, 0);
                if (m == null)
                {
                    Debug.LogError($"Trying to Invoke method: {inv.Owner.GetType().Name}.{inv.Method} couldn't be called.");
                    continue;
                }
                try
                {
                    m.Invoke(inv.Owner, null);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { _owner = owner, _root = routine };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._owner == (object)owner && match(c))
                {
                    c._done = true;
                    _coroutines.Remove(c);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Finish(c);
                    HandleException(e);
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._wait = yielded;
                c._waitFrame = Time.frameCount;
                if (yielded is WaitForSeconds w)
                {
                    c._waitUntil = Time.time + w._seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
            foreach (Coroutine waiter in _coroutines.ToArray())
            {
                if (waiter._wait == c && !waiter._done)
                {
                    waiter._wait = null;
                    Advance(waiter);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done)
                {
                    continue;
                }
                if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
                {
                    c._done = true;
                    _coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame))
                {
                    Advance(c);
                }
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c._wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            switch (w)
            {
                case Coroutine other:
                    return other._done;
                case AsyncOperation op:
                    return op.isDone;
                case WaitForSeconds _:
                    return Time.time >= c._waitUntil && Time.frameCount > c._waitFrame;
                // With no fixed-update step in this loop, null and any yielded object not matched
                // above resume on the first Step after the one that yielded them.
                default:
                    return Time.frameCount > c._waitFrame;
            }
        }
    }
}
