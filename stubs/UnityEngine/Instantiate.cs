// Stand-in for the Unity engine: Object.Instantiate (deep clone of a GameObject tree by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject tree: same names (root gets "(Clone)"), layers, active flags,
    /// transform values and components. Component fields are copied by reflection: the stand-in's
    /// own components copy their state except runtime state marked [NonSerialized], script
    /// components their public and [SerializeField] fields (not [NonSerialized], events or
    /// delegates). References to objects inside the cloned
    /// tree are remapped to the clone; arrays and lists are copied. UnityEvent listeners are not
    /// copied (runtime listeners, as in Unity). Other objects (ScriptableObject, Material...) are
    /// copied field by field.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays,
            bool placed = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CloneTree(source.transform, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Transform t = clone.transform;
            if (placed)
            {
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null)
            {
                if (worldPositionStays)
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                    t.SetParent(parent, true);
                }
                else
                {
                    t.SetParent(parent, false);
                }
            }
            EngineLoop.AwakenTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(Transform from, Dictionary<Object, Object> map)
        {
            GameObject src = from.gameObject;
            GameObject go = new GameObject(src.name, false);
            go.layer = src.layer;
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            Transform t = go.transform;
            if (from is RectTransform fromRect)
            {
                RectTransform rt = go.MakeRectTransform();
                rt.anchorMin = fromRect.anchorMin;
                rt.anchorMax = fromRect.anchorMax;
                rt.pivot = fromRect.pivot;
                rt.sizeDelta = fromRect.sizeDelta;
                rt.anchoredPosition3D = fromRect.anchoredPosition3D;
                t = rt;
            }
            else
            {
                t.localPositionField = from.localPositionField;
            }
            t.localRotationField = from.localRotationField;
            t.localScaleField = from.localScaleField;
            map[from] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = go.CreateComponent(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledField = b.enabledField;
                }
                map[c] = copy;
            }
            foreach (Transform child in from.children)
            {
                if (child.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child, map);
                childCopy.transform.parentField = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            // Every instance field down to Object is copied, including private and [NonSerialized]
            // ones. Unity clones assets through serialization, so fields it does not serialize
            // start at their defaults on the copy.
            foreach (FieldInfo f in AllFields(original.GetType(), typeof(Object)))
            {
                f.SetValue(copy, CopyValue(f.GetValue(original), map));
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                // Null stays null here. In Unity, a null serialized array, list or [Serializable]
                // class field comes back on the clone as an empty collection or a new default
                // instance.
                return null;
            }
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (value is IDictionary && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(type, value);
            }
            // Other references, such as an instance of a [Serializable] class, are returned as
            // they are, so original and clone share one object. Unity gives the clone its own
            // copy.
            return value;
        }

        private static FieldInfo[] FieldsToCopy(Type type)
        {
            FieldInfo[] fields;
            if (FieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (FieldInfo f in AllFields(type, typeof(MonoBehaviour)))
            {
                if (f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Object))
                {
                    continue;
                }
                // Event fields are skipped whole, so the clone keeps the event its constructor
                // made and has no persistent listeners. Unity copies persistent listeners and
                // drops only runtime ones.
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                if (f.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    continue;
                }
                bool engine = f.DeclaringType.Assembly == EngineAssembly;
                bool serialized = (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsInitOnly;
                if (engine || (serialized && IsSerializable(f.FieldType)))
                {
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            FieldCache[type] = fields;
            return fields;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Nested arrays or lists pass this check. Unity does not serialize such nested
                // collections, so its clone would not carry them.
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return t.Assembly == EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        private static IEnumerable<FieldInfo> AllFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
                if (t == stopAt)
                {
                    break;
                }
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
