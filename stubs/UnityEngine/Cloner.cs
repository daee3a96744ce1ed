// Stand-in for the UnityEngine core module (engine not here): Instantiate's copy of serialized state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies what Unity serializes: public and [SerializeField] fields (inherited too; not static,
    /// readonly, const or [NonSerialized]). For components of the stand-ins (this assembly) every
    /// instance field is copied, as their state stands for the engine's serialized state. Values are
    /// copied deeply (lists, arrays, [Serializable] classes and structs); references to objects inside
    /// the cloned hierarchy point at the clone's own parts; other object references are kept.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original is Material material ? new Material(material) : original.CloneShallow();
                Dictionary<object, object> none = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(original, copy, none, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = BuildTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            clone._name = source._name + "(Clone)";
            Transform t = clone._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null ? worldSpace : source._transform._parent != null)
            {
                t.position = source._transform.position;
                t.rotation = source._transform.rotation;
            }
            Engine.MakeLive(clone);
            return original is Component comp ? (Object)map[comp] : clone;
        }

        private static GameObject BuildTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source._name, true, source._transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            go._transform.CopyFrom(source._transform);
            map[source] = go;
            map[source._transform] = go._transform;
            foreach (Component c in source._components)
            {
                if (!(c is Transform) && !c._destroyed)
                {
                    Component copy = go.AddComponentSilently(c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy)._enabled = b._enabled;
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform child in source._transform._children)
            {
                if (!child._destroyed)
                {
                    GameObject childCopy = BuildTree(child._gameObject, map);
                    childCopy._transform._parent = go._transform;
                    go._transform._children.Add(childCopy._transform);
                }
            }
            return go;
        }

        /// <summary>The fields that are copied for a type (see the class summary).</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly && t.Namespace != null;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (IsCopyable(f.FieldType) && (engineType || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        /// <summary>Whether Unity would serialize a field of this type.</summary>
        internal static bool IsCopyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsCopyable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopyable(t.GetGenericArguments()[0]);
            }
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
            {
                return false;
            }
            return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsSerializable : t.IsSerializable && !(t.Namespace ?? string.Empty).StartsWith("System");
        }

        /// <summary>
        /// CopyFields raises no ISerializationCallbackReceiver callbacks, whereas Unity's
        /// Instantiate calls OnBeforeSerialize on the source and OnAfterDeserialize on the copy.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy; Unity's serializer gives a clone an empty list
            // or array, and a new instance of a [Serializable] class, in place of null.
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            // Past depth 10 the original object is shared with the copy; Unity's serializer stops
            // at a nesting depth of 10 and does not carry the deeper data over.
            if (t.IsPrimitive || t.IsEnum || depth > 10)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return value;
            }
            if (!IsCopyable(t))
            {
                return value;
            }
            object result = t.IsValueType ? value : New(t);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static object New(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
