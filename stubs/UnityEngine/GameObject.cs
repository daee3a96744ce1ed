// Stand-in for the UnityEngine core module (engine not here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _template;
        internal int _scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        /// <summary>A template (a loaded view) is not live: it gets no messages until it is instantiated.</summary>
        internal GameObject(string name, bool template, params Type[] components)
        {
            _name = name;
            _template = template;
            _scene = SceneManager.ActiveSceneHandle;
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!template)
            {
                Engine.RegisterRoot(this);
            }
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is stored, while Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Scene scene => new Scene(_transform.root.gameObject._scene);

        internal bool IsLive => !_template && !_destroyed;

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.HierarchyActiveChanged(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in (RequireComponent[])Attribute.GetCustomAttributes(componentType, typeof(RequireComponent), true))
            {
                foreach (Type t in req.Types)
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    Transform old = _transform;
                    RectTransform rt = new RectTransform();
                    rt.TakeOver(old);
                    _components[_components.IndexOf(old)] = rt;
                    _transform = rt;
                    old._destroyed = true;
                }
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Adds a component without sending it messages; the caller sends them when the object is ready.</summary>
        internal Component AddComponentSilently(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return AddComponent(componentType);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T t)
                {
                    results.Add(t);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in _transform._children)
            {
                if (includeInactive || child._gameObject._activeSelf)
                {
                    c = child._gameObject.GetComponentInChildren(type, includeInactive);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(includeInactive, results, true);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(includeInactive, list, true);
            return list.FindAll(type.IsInstanceOfType).ToArray();
        }

        private void CollectInChildren<T>(bool includeInactive, List<T> results, bool self)
        {
            if (!includeInactive && (self ? !activeInHierarchy : !_activeSelf))
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T t)
                {
                    results.Add(t);
                }
            }
            foreach (Transform child in _transform._children)
            {
                child._gameObject.CollectInChildren(includeInactive, results, false);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (includeInactive || t._gameObject.activeInHierarchy)
                {
                    Component c = t._gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (includeInactive || t._gameObject.activeInHierarchy)
                {
                    list.AddRange(t._gameObject.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        /// <summary>Finds an active GameObject by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots)
            {
                if (root.IsLive && root.activeInHierarchy)
                {
                    if (parts.Length > 1)
                    {
                        if (root.name == parts[0])
                        {
                            Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                            if (t != null && t.gameObject.activeInHierarchy)
                            {
                                return t.gameObject;
                            }
                        }
                    }
                    else
                    {
                        GameObject found = FindActiveByName(root, name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

        private static GameObject FindActiveByName(GameObject go, string name)
        {
            if (!go._activeSelf || go._destroyed)
            {
                return null;
            }
            if (go._name == name)
            {
                return go;
            }
            foreach (Transform child in go._transform._children)
            {
                GameObject found = FindActiveByName(child._gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that no active object carries gives null here whether or not it exists, while
        /// Unity throws when the tag is not defined in the project and gives null only for a
        /// defined tag that no active object has.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (Object o in Engine.FindObjects(typeof(GameObject), false))
            {
                if (((GameObject)o).tag == tag)
                {
                    return (GameObject)o;
                }
            }
            return null;
        }
    }
}
