using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Builds a scene's objects as the unwritten scene would hold them: a component on its own
    /// object, whose serialized references point at scene objects (a child object, transform or
    /// engine component; the scene's one copy of a singleton; a child built the same way for another
    /// of the game's components; a shipped settings asset). Everything sits under one root that
    /// wakes at once, as a loaded scene does.
    /// </summary>
    internal sealed class SceneWiring
    {
        /// <summary>
        /// DeclaredOnly because Wire walks the base types itself. Each field is met once, at the
        /// type that declares it, and the private fields of base types are reached too.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Game component types being built along the current chain of references. A type met again
        /// on this chain is left null, so two components that refer to each other do not build each
        /// other without end.
        /// </summary>
        private readonly Stack<Type> _path = new Stack<Type>();
        private readonly Dictionary<Type, Component> _singletons = new Dictionary<Type, Component>();
        private readonly GameObject _root = new GameObject("Scene");
        /// <summary>
        /// Never woken, so components under it never run Awake or OnEnable.
        /// </summary>
        private readonly GameObject _prefabs = new GameObject("Prefabs");
        private readonly Dictionary<Type, Type[]> _beside = new Dictionary<Type, Type[]>();

        public SceneWiring()
        {
            // Objects built under the root stay asleep until Wake, as in a scene that is still
            // loading.
            _root.SetActive(false);
            _prefabs.SetActive(false);
        }

        public void Wake() => _root.SetActive(true);

        /// <summary>The engine components that every object of the game's type T carries beside it.</summary>
        public void Beside<T>(params Type[] components) => _beside[typeof(T)] = components;

        public T Build<T>(params (string Field, object Value)[] values) where T : Component => (T)Build(typeof(T), null, values);

        public Component Build(Type type, Transform parent) => Build(type, parent, new (string, object)[0]);

        public T Build<T>(Transform parent, params (string Field, object Value)[] values) where T : Component => (T)Build(typeof(T), parent, values);

        /// <summary>A component beside another on the same object.</summary>
        public T Add<T>(Component beside, params (string Field, object Value)[] values) where T : Component => (T)Add(typeof(T), beside.gameObject, values);

        private Component Build(Type type, Transform parent, (string Field, object Value)[] values)
        {
            var go = new GameObject(type.Name, typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(parent ?? _root.transform, false);
            Component component = Add(type, go, values);
            go.SetActive(true);
            return component;
        }

        private Component Add(Type type, GameObject go, (string Field, object Value)[] values)
        {
            // The engine components listed by Beside go on first, so they are on the object before
            // the component joins it.
            foreach (Type extra in _beside.TryGetValue(type, out Type[] extras) ? extras : Type.EmptyTypes)
            {
                go.AddComponent(extra);
            }
            Component component = go.AddComponent(type);
            Type singleton = SingletonBase(type);
            if (singleton != null)
            {
                // Registered before wiring, so a reference back to the same singleton type
                // resolves to this component instead of a second one. The base's static _instance
                // is found by name.
                _singletons[type] = component;
                singleton.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, component);
            }
            foreach (var (field, value) in values)
            {
                TestScene.Set(component, field, value);
            }
            Wire(component);
            return component;
        }

        private void Wire(Component component)
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Only serialized fields that are still null are filled: public or
                    // [SerializeField], not [NonSerialized], not readonly. A value-type field
                    // boxes to non-null and is always skipped, as is any field already given a
                    // value.
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    object value = Reference(f.FieldType, component.transform, f.Name);
                    if (value != null)
                    {
                        f.SetValue(component, value);
                    }
                }
            }
        }

        private object Reference(Type type, Transform owner, string name)
        {
            if (type == typeof(GameObject))
            {
                return Child(owner, name);
            }
            if (type == typeof(Material))
            {
                return new Material((Shader)null);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // With no asset at that path the result is null, and the field stays unset.
                return Resources.Load("Settings/" + type.Name, type);
            }
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                return Activator.CreateInstance(type);
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            // Components from outside the game's assembly (engine and libraries) go on a child
            // named after the field.
            if (type.Assembly != typeof(InitScene).Assembly)
            {
                GameObject child = Child(owner, name);
                // The child already carries a RectTransform, so a component is looked up before
                // one is added.
                return type == typeof(Transform) ? child.transform : child.GetComponent(type) ?? child.AddComponent(type);
            }
            Component beside = owner.GetComponent(type);
            if (beside != null)
            {
                return beside;
            }
            if (SingletonBase(type) != null)
            {
                // A singleton not yet built is built once, under the root rather than under the
                // referring object.
                return _singletons.TryGetValue(type, out Component existing) ? existing : Build(type, null, new (string, object)[0]);
            }
            if (_path.Contains(type))
            {
                return null;
            }
            // A prefab is an asset, not a live part of the scene: it is kept under an object that never wakes.
            bool prefab = name.Contains("Pref");
            _path.Push(type);
            Component built = Build(type, prefab ? _prefabs.transform : owner, new (string, object)[0]);
            _path.Pop();
            return built;
        }

        private static GameObject Child(Transform owner, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(owner, false);
            return child;
        }

        private static Type SingletonBase(Type type)
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
                {
                    return t;
                }
            }
            return null;
        }
    }
}
