// Stand-in for the Unity engine: the player loop the host drives, script messages and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal enum MessageKind
    {
        Awake,
        Start,
        Update,
        FixedUpdate,
        LateUpdate,
        OnEnable,
        OnDisable,
        OnDestroy,
        OnCollisionEnter2D,
        OnCollisionExit2D,
        OnCollisionStay2D,
        OnTriggerEnter2D,
        OnTriggerExit2D,
        OnTriggerStay2D,
        Count,
    }

    /// <summary>
    /// The player loop. RunFrame(dt): pending Start calls; fixed steps of Time.fixedDeltaTime in
    /// scaled time (FixedUpdate, then the 2D physics step and its messages); Update; LateUpdate;
    /// end-of-frame Destroy; then the per-frame input is cleared.
    /// Reset(): every object gone at once (no messages), Time, Input, bundles, PlayerPrefs reloaded.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, MethodInfo[]> MessageCache = new Dictionary<Type, MethodInfo[]>();
        private static float _fixedAccumulator;
        private static bool _objectsDirty;
        private static bool _behavioursDirty;

        public static void RunFrame(float deltaTime)
        {
            if (deltaTime < 0)
            {
                deltaTime = 0;
            }
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            float scaled = deltaTime * Time.timeScale;
            Time.deltaTime = scaled;
            Time.time += scaled;

            RunPendingStarts();

            _fixedAccumulator += scaled;
            float step = Time.fixedDeltaTime;
            if (step > 0)
            {
                // Every accumulated fixed step runs, however long the frame was. Unity caps the
                // time one frame may add with Time.maximumDeltaTime, which this loop never reads.
                // For example, with fixedDeltaTime 0.02 and timeScale 1, a 1-second frame runs 50
                // FixedUpdate and physics steps here.
                while (_fixedAccumulator >= step - 1e-6f)
                {
                    _fixedAccumulator -= step;
                    Time.deltaTime = step;
                    SendToAll(MessageKind.FixedUpdate);
                    Physics2D.Step(step);
                    Time.deltaTime = scaled;
                }
            }

            RunPendingStarts();
            SendToAll(MessageKind.Update);
            SendToAll(MessageKind.LateUpdate);
            ProcessPendingDestroys();
            Input.EndFrame();
            Compact();
        }

        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed)
                {
                    MarkDestroyed(go.transform);
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            PendingStart.Clear();
            PendingDestroy.Clear();
            Physics2D.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            _fixedAccumulator = 0;
        }

        // ---- registry ----

        internal static void RegisterObject(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            Behaviours.Add(mb);
            PendingStart.Add(mb);
        }

        /// <summary>
        /// Live scene objects in hierarchy order: roots in creation order, each followed by its
        /// children depth first in sibling order.
        /// </summary>
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Objects)
            {
                if (!go.destroyed && go.transformField.parentField == null)
                {
                    AddTree(go.transformField, list);
                }
            }
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.go);
            foreach (Transform child in t.children)
            {
                AddTree(child, list);
            }
        }

        private static void Compact()
        {
            if (_objectsDirty)
            {
                Objects.RemoveAll(o => o.destroyed);
                _objectsDirty = false;
            }
            if (_behavioursDirty)
            {
                Behaviours.RemoveAll(b => b.destroyed);
                PendingStart.RemoveAll(b => b.destroyed);
                _behavioursDirty = false;
            }
        }

        // ---- messages ----

        private static MethodInfo[] MessagesOf(Type type)
        {
            MethodInfo[] methods;
            if (MessageCache.TryGetValue(type, out methods))
            {
                return methods;
            }
            methods = new MethodInfo[(int)MessageKind.Count];
            for (int i = 0; i < methods.Length; i++)
            {
                MessageKind kind = (MessageKind)i;
                Type argType = kind >= MessageKind.OnCollisionEnter2D && kind <= MessageKind.OnCollisionStay2D ? typeof(Collision2D)
                    : kind >= MessageKind.OnTriggerEnter2D && kind <= MessageKind.OnTriggerStay2D ? typeof(Collider2D) : null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && methods[i] == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != kind.ToString() || m.IsAbstract || m.ContainsGenericParameters)
                        {
                            continue;
                        }
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                        {
                            methods[i] = m;
                            break;
                        }
                        if (ps.Length == 0)
                        {
                            methods[i] = m;
                        }
                    }
                }
            }
            MessageCache[type] = methods;
            return methods;
        }

        internal static void Send(MonoBehaviour mb, MessageKind kind, object arg = null)
        {
            MethodInfo m = MessagesOf(mb.GetType())[(int)kind];
            if (m == null)
            {
                return;
            }
            try
            {
                // The invoked method's return value is dropped. A Start declared to return
                // IEnumerator therefore only makes an iterator whose body never runs, whereas
                // Unity starts such a Start as a coroutine.
                m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        private static void SendToAll(MessageKind kind)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.startDone && !mb.destroyed && mb.isActiveAndEnabled && !mb.go.isAsset)
                {
                    Send(mb, kind);
                }
            }
        }

        /// <summary>
        /// Sends a physics message to the behaviours of an object (disabled ones too, as Unity does).
        /// </summary>
        internal static void SendToObject(GameObject go, MessageKind kind, object arg)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken)
                {
                    Send(mb, kind, arg);
                }
            }
        }

        private static void RunPendingStarts()
        {
            if (PendingStart.Count == 0)
            {
                return;
            }
            foreach (MonoBehaviour mb in PendingStart.ToArray())
            {
                if (mb.destroyed)
                {
                    PendingStart.Remove(mb);
                }
                else if (!mb.startDone && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.startDone = true;
                    PendingStart.Remove(mb);
                    Send(mb, MessageKind.Start);
                }
            }
        }

        /// <summary>
        /// Awake (once) then OnEnable if enabled: for a behaviour added to an active object.
        /// </summary>
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, MessageKind.Awake);
            }
            if (mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy)
            {
                Send(mb, MessageKind.OnEnable);
            }
        }

        /// <summary>
        /// The active-in-hierarchy state of go's subtree flipped: Awake/OnEnable or OnDisable.
        /// </summary>
        internal static void PropagateActivation(GameObject go, bool nowActive, bool destroying = false)
        {
            if (go.isAsset)
            {
                return;
            }
            List<GameObject> affected = new List<GameObject>();
            CollectAffected(go.transformField, affected);
            foreach (GameObject g in affected)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || (!destroying && g.activeInHierarchy != nowActive))
                    {
                        continue;
                    }
                    if (nowActive)
                    {
                        Awaken(mb);
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabledField)
                        {
                            Send(mb, MessageKind.OnDisable);
                        }
                    }
                }
            }
        }

        private static void CollectAffected(Transform t, List<GameObject> list)
        {
            list.Add(t.go);
            foreach (Transform child in t.children.ToArray())
            {
                if (child.go.activeSelfField)
                {
                    CollectAffected(child, list);
                }
            }
        }

        /// <summary>
        /// After Instantiate: Awake and OnEnable for the behaviours of the active objects of the tree.
        /// </summary>
        internal static void AwakenTree(GameObject root)
        {
            if (root.activeInHierarchy)
            {
                PropagateActivation(root, true);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is GameObject || obj is Component)
            {
                PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
            }
            else
            {
                // Objects that are neither GameObjects nor Components are marked destroyed at once
                // and the delay is ignored. Unity's Destroy defers every kind of object until
                // after the current Update loop and honours the delay.
                obj.destroyed = true;
            }
        }

        private static void ProcessPendingDestroys()
        {
            if (PendingDestroy.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, float>> due = PendingDestroy.FindAll(p => p.Value <= Time.time + 1e-6f);
            PendingDestroy.RemoveAll(p => p.Value <= Time.time + 1e-6f);
            foreach (KeyValuePair<Object, float> p in due)
            {
                DestroyNow(p.Key, true);
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.isAsset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                if (messages && go.activeInHierarchy)
                {
                    PropagateActivation(go, false, true);
                }
                if (messages)
                {
                    SendDestroy(go.transformField);
                }
                if (go.transformField.parentField != null)
                {
                    go.transformField.parentField.children.Remove(go.transformField);
                }
                MarkDestroyed(go.transformField);
            }
            else if (obj is Component c)
            {
                if (c.go != null && c.go.isAsset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                if (messages && c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledField && c.go.activeInHierarchy)
                    {
                        Send(mb, MessageKind.OnDisable);
                    }
                    Send(mb, MessageKind.OnDestroy);
                }
                c.destroyed = true;
                c.OnDetached();
                c.go?.RemoveComponent(c);
                _behavioursDirty = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void SendDestroy(Transform t)
        {
            foreach (Component c in t.go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Send(mb, MessageKind.OnDestroy);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                SendDestroy(child);
            }
        }

        private static void MarkDestroyed(Transform t)
        {
            GameObject go = t.go;
            foreach (Component c in go.components.ToArray())
            {
                c.destroyed = true;
                c.OnDetached();
            }
            go.destroyed = true;
            foreach (Transform child in t.children.ToArray())
            {
                MarkDestroyed(child);
            }
            _objectsDirty = true;
            _behavioursDirty = true;
        }
    }
}
