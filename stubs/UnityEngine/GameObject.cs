// Stand-in for the Unity engine: GameObject (components, active state, layer) and the component lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;

        /// <summary>
        /// A prefab loaded from a bundle: not in the scene, gets no messages, no physics.
        /// </summary>
        internal bool isAsset;
        private int _layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformField = new Transform();
            AttachComponent(transformField);
            if (!asset)
            {
                EngineLoop.RegisterObject(this);
            }
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return _layer; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                _layer = value;
            }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parentField)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfField = value;
            if (before != activeInHierarchy)
            {
                EngineLoop.PropagateActivation(this, !before);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.activeInHierarchy && (go.name == name || (name.Contains("/") && PathMatches(go, name))))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool PathMatches(GameObject go, string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            Transform t = go.transformField;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parentField;
            }
            return !path.StartsWith("/") || t == null;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed)
            {
                Debug.LogError("Cannot add a component to a destroyed GameObject.");
                return null;
            }
            if (componentType == typeof(Transform))
            {
                Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!");
                return transformField;
            }
            if (componentType == typeof(RectTransform))
            {
                return MakeRectTransform();
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                // Only m_Type0 of each RequireComponent is checked and added here. Unity's
                // attribute can name up to three types, and Unity adds every one that is missing.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = CreateComponent(componentType);
            if (c is MonoBehaviour mb && !isAsset && activeInHierarchy)
            {
                EngineLoop.Awaken(mb);
            }
            return c;
        }

        /// <summary>
        /// Creates and attaches a component without sending any message (used by the cloner and loader).
        /// </summary>
        internal Component CreateComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            return c;
        }

        private void AttachComponent(Component c)
        {
            c.go = this;
            components.Add(c);
            if (!isAsset)
            {
                c.OnAttached();
                if (c is MonoBehaviour mb)
                {
                    EngineLoop.RegisterBehaviour(mb);
                }
            }
        }

        /// <summary>
        /// Turns the plain Transform into a RectTransform keeping place, hierarchy and values.
        /// </summary>
        internal RectTransform MakeRectTransform()
        {
            if (transformField is RectTransform existing)
            {
                return existing;
            }
            Transform old = transformField;
            RectTransform rt = new RectTransform();
            rt.go = this;
            rt.localRotationField = old.localRotationField;
            rt.localScaleField = old.localScaleField;
            rt.parentField = old.parentField;
            if (old.parentField != null)
            {
                int index = old.parentField.children.IndexOf(old);
                old.parentField.children[index] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.parentField = rt;
                rt.children.Add(child);
            }
            old.children.Clear();
            rt.SetLocalPosition(old.localPositionField);
            components[components.IndexOf(old)] = rt;
            transformField = rt;
            old.go = this;
            old.destroyed = true;
            return rt;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// Depth first, this object first; without includeInactive, inactive objects are skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(transformField, typeof(T), includeInactive, list);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        private static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.go.components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                CollectInChildren(child, type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Parents are searched whatever their active state. Unity's GetComponentInParent
            // without an includeInactive argument returns only components on active game objects.
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }
}
