// Plain stand-in for Unity's player loop: the scene's objects, script messages, coroutines and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The running scene: live objects and scripts (kept in execution order), the messages found
    /// by reflection, and one frame of the player loop.
    /// </summary>
    internal static class World
    {
        /// <summary>Script messages of one type, looked up once.</summary>
        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
            public int Order;
        }

        const int WaitNextFrame = 0, WaitScaled = 1, WaitEndOfFrame = 2, WaitCoroutine = 3;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<Action> _endOfFrame = new List<Action>();
        static bool _inEndOfFrame;

        /// <summary>While true (between EngineHost.AddRoot and Awaken), scripts wait for their Awake.</summary>
        internal static bool HoldAwake;

        internal static void Register(GameObject go) { _objects.Add(go); }

        /// <summary>Unity throws when a destroyed object is used.</summary>
        internal static void CheckAlive(Object o)
        {
            if (o._destroyed)
            {
                throw new MissingReferenceException("The object of type '" + o.GetType().Name
                    + "' has been destroyed but you are still trying to access it.");
            }
        }

        static Messages MessagesOf(Type type)
        {
            Messages m;
            if (_messages.TryGetValue(type, out m)) return m;
            m = new Messages();
            m.Awake = Find(type, "Awake", Type.EmptyTypes);
            m.OnEnable = Find(type, "OnEnable", Type.EmptyTypes);
            m.Start = Find(type, "Start", Type.EmptyTypes);
            m.Update = Find(type, "Update", Type.EmptyTypes);
            m.LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes);
            m.OnDisable = Find(type, "OnDisable", Type.EmptyTypes);
            m.OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes);
            m.OnApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) });
            m.OnApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes);
            DefaultExecutionOrder attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), false);
            m.Order = attr == null ? 0 : attr.order;
            _messages[type] = m;
            return m;
        }

        /// <summary>The most derived declaration of a message, public or not, below the engine's own classes.</summary>
        static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, AnyInstance, null, parameters, null);
                if (mi != null) return mi;
            }
            return null;
        }

        /// <summary>Calls a message; an exception is logged and the frame goes on, as in Unity.</summary>
        static object Send(Object target, MethodInfo method, params object[] args)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Awake and OnEnable of a data asset (ScriptableObject) just made, copied or loaded.</summary>
        internal static void AwakenAsset(Object asset)
        {
            Messages m = MessagesOf(asset.GetType());
            Send(asset, m.Awake);
            Send(asset, m.OnEnable);
        }

        // ----- components and activation -----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: " + (type == null ? "null" : type.Name) + " is not a component that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRectTransform(go);
                return go._transform;
            }
            // Only the first required type is added here; Unity's RequireComponent can name up to
            // three types and adds each one that is missing.
            foreach (RequireComponent req in Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (t != null && !t.IsAbstract && go.FindComponent(t) == null) AddComponent(go, t);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.Live && !HoldAwake) Wake(mb);
            return c;
        }

        /// <summary>Puts a new component on an object and, for a scene object's script, into the loop.</summary>
        internal static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            mb._order = MessagesOf(mb.GetType()).Order;
            if (!go._isAsset) InsertBehaviour(mb);
        }

        static void InsertBehaviour(MonoBehaviour mb)
        {
            int lo = 0, hi = _behaviours.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (_behaviours[mid]._order <= mb._order) lo = mid + 1; else hi = mid;
            }
            _behaviours.Insert(lo, mb);
        }

        /// <summary>Gives the object a RectTransform in place of its Transform, as UI components need.</summary>
        internal static void EnsureRectTransform(GameObject go)
        {
            Transform old = go._transform;
            if (old is RectTransform) return;
            RectTransform rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt._gameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (Transform child in old._children) { child._parent = rt; rt._children.Add(child); }
            old._children.Clear();
            old._parent = null;
            old._destroyed = true;
            go._components[go._components.IndexOf(old)] = rt;
            go._transform = rt;
        }

        /// <summary>Awake (once) and OnEnable (when enabled) of a script whose object is live.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (b._destroyed || !b._gameObject.Live) return;
            Messages m = MessagesOf(b.GetType());
            if (!b._awoken)
            {
                b._awoken = true;
                Send(b, m.Awake);
                if (b._destroyed || !b._gameObject.Live) return;
            }
            if (b.m_Enabled && !b._live)
            {
                b._live = true;
                Send(b, m.OnEnable);
            }
        }

        /// <summary>Wakes the scripts below a live object that still wait for Awake or OnEnable.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (HoldAwake || !go.Live) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            foreach (MonoBehaviour b in list.OrderBy(x => x._order).ToArray()) Wake(b);
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b._live) return;
            b._live = false;
            Send(b, MessagesOf(b.GetType()).OnDisable);
        }

        /// <summary>After SetActive or a change of parent: wakes or disables the scripts below the object.</summary>
        internal static void ActiveChanged(GameObject go, bool wasLive)
        {
            bool now = go.Live;
            if (wasLive == now) return;
            if (now)
            {
                WakeTree(go);
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            foreach (MonoBehaviour b in list)
            {
                if (!b._live) continue;
                StopCoroutines(b);
                Disable(b);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b._destroyed || !b._awoken || HoldAwake) return;
            if (b.m_Enabled) Wake(b);
            else Disable(b);
        }

        static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed) list.Add(mb);
            }
            foreach (Transform child in go._transform._children.ToArray()) CollectBehaviours(child._gameObject, list);
        }

        static void CollectObjects(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go._transform._children) CollectObjects(child._gameObject, list);
        }

        /// <summary>Live scene objects of a type: GameObjects, or components on active objects.</summary>
        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._destroyed || go._isAsset || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ----- destroy -----

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsDead(obj)) _destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if (c != null) { DestroyComponent(c); return; }
            // A ScriptableObject is only marked destroyed here; Unity also sends it OnDisable and
            // OnDestroy.
            obj._destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            CollectBehaviours(go, scripts);
            foreach (MonoBehaviour b in scripts) Disable(b);
            foreach (MonoBehaviour b in scripts)
            {
                if (b._awoken && !b._destroyed) Send(b, MessagesOf(b.GetType()).OnDestroy);
            }
            if (go._destroyed) return;
            List<GameObject> all = new List<GameObject>();
            CollectObjects(go, all);
            Transform tf = go._transform;
            if (tf._parent != null) tf._parent._children.Remove(tf);
            tf._parent = null;
            foreach (GameObject g in all)
            {
                g._destroyed = true;
                foreach (Component c in g._components) c._destroyed = true;
            }
            foreach (MonoBehaviour b in scripts) StopCoroutines(b);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Disable(b);
                if (b._awoken) Send(b, MessagesOf(b.GetType()).OnDestroy);
                StopCoroutines(b);
            }
            c._gameObject._components.Remove(c);
            c._destroyed = true;
        }

        // ----- coroutines -----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner._destroyed || !owner._gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co._owner = owner;
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next wait (a nested IEnumerator runs at once).</summary>
        static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    return;
                }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                co._yieldFrame = Time.frameCount;
                co._waitingOn = null;
                if (y is IEnumerator)
                {
                    co._stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    co._waitKind = WaitScaled;
                    co._resumeAt = Time.time + ((WaitForSeconds)y)._seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co._waitKind = WaitEndOfFrame;
                    co._resumeAt = _inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (y is Coroutine)
                {
                    co._waitKind = WaitCoroutine;
                    co._waitingOn = (Coroutine)y;
                    if (co._waitingOn._done) continue;
                }
                else
                {
                    // Every other yielded value, such as WaitForFixedUpdate or an AsyncOperation,
                    // waits one frame here; Unity waits for the next physics step or for the
                    // operation to finish.
                    co._waitKind = WaitNextFrame;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co._waitKind)
            {
                case WaitScaled: return Time.frameCount > co._yieldFrame && Time.time >= co._resumeAt;
                case WaitCoroutine: return co._waitingOn._done;
                case WaitEndOfFrame: return false;
                default: return Time.frameCount > co._yieldFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed) { co._done = true; continue; }
                bool ready = endOfFrame
                    ? co._waitKind == WaitEndOfFrame && Time.frameCount >= co._resumeAt
                    : Ready(co);
                if (ready) Step(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines) if (ReferenceEquals(co._owner, owner)) co._done = true;
        }

        internal static void AtEndOfFrame(Action action) { _endOfFrame.Add(action); }

        // ----- the frame -----

        /// <summary>Awake and OnEnable of every waiting script of the scene, in execution order.</summary>
        internal static void AwakenAll()
        {
            HoldAwake = false;
            foreach (MonoBehaviour b in _behaviours.ToArray()) Wake(b);
        }

        internal static void RunFrame(float step, Action frameTick)
        {
            Time.Advance(step);

            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._destroyed || !b._live || b._started) continue;
                b._started = true;
                IEnumerator routine = Send(b, MessagesOf(b.GetType()).Start) as IEnumerator;
                if (routine != null && !b._destroyed && b._live) StartCoroutine(b, routine);
            }
            // No FixedUpdate is looked up or sent in this loop, unlike Unity, which calls it on
            // fixed steps before Update.
            SendToStarted(m => m.Update);
            RunCoroutines(false);
            if (frameTick != null)
            {
                try { frameTick(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            SendToStarted(m => m.LateUpdate);

            _inEndOfFrame = true;
            RunCoroutines(true);
            Action[] actions = _endOfFrame.ToArray();
            _endOfFrame.Clear();
            foreach (Action a in actions)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            _inEndOfFrame = false;

            Object[] doomed = _destroyQueue.ToArray();
            _destroyQueue.Clear();
            foreach (Object o in doomed) DestroyNow(o);
            Compact();
        }

        /// <summary>A message to every live script that has started.</summary>
        static void SendToStarted(Func<Messages, MethodInfo> message)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._destroyed || !b._live || !b._started) continue;
                Send(b, message(MessagesOf(b.GetType())));
            }
        }

        static void Compact()
        {
            _objects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        /// <summary>OnApplicationPause / OnApplicationQuit on every live script.</summary>
        internal static void Broadcast(bool quit, bool paused)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._destroyed || !b._awoken || !b._gameObject.Live) continue;
                Messages m = MessagesOf(b.GetType());
                if (quit) Send(b, m.OnApplicationQuit);
                else if (m.OnApplicationPause != null) Send(b, m.OnApplicationPause, paused);
            }
        }

        /// <summary>Unloads the scene (OnDisable, OnDestroy) and forgets every object and pending work.</summary>
        internal static void Clear()
        {
            HoldAwake = false;
            for (int pass = 0; pass < 3; pass++)
            {
                GameObject[] roots = _objects.Where(g => !g._destroyed && g._transform._parent == null).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject go in roots) DestroyNow(go);
            }
            foreach (GameObject go in _objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _endOfFrame.Clear();
            _inEndOfFrame = false;
        }
    }
}
