// Plain stand-in for Unity's GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene: a Transform, components, an active flag. A placeholder (a blank
    /// object made by the scene stand-in or Resources, or a copy of one) adds a missing component
    /// on GetComponent&lt;T&gt;() and GetComponentInChildren&lt;T&gt;().
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        /// <summary>A prefab template (Resources placeholder): never part of the scene, never awoken.</summary>
        internal bool _isAsset;
        internal bool _isPlaceholder;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool isAsset, bool rect)
        {
            this.name = name;
            _isAsset = isAsset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!isAsset) World.Register(this);
        }

        public GameObject gameObject { get { World.CheckAlive(this); return this; } }
        public Transform transform { get { World.CheckAlive(this); return _transform; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return !_destroyed && ActiveChain(); } }

        internal bool ActiveChain()
        {
            return _activeSelf && (_transform._parent == null || _transform._parent._gameObject.ActiveChain());
        }

        /// <summary>Part of the running scene and active there: its scripts get messages.</summary>
        internal bool Live { get { return !_isAsset && !_destroyed && ActiveChain(); } }

        public void SetActive(bool value)
        {
            World.CheckAlive(this);
            if (_activeSelf == value) return;
            bool was = Live;
            _activeSelf = value;
            World.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            World.CheckAlive(this);
            return World.AddComponent(this, componentType);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            World.CheckAlive(this);
            Component c = FindComponent(type);
            if (c == null && _isPlaceholder) c = Placeholders.AddMissing(this, type);
            return c;
        }

        /// <summary>Depth first, self first; a placeholder with none below adds it to itself, as GetComponent does.</summary>
        public T GetComponentInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), false, list, true);
            if (list.Count == 0 && _isPlaceholder) return GetComponent<T>();
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), includeInactive, list, false);
            return list.ToArray();
        }

        /// <summary>Self first, then the parents; only active objects, as Unity searches.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t._gameObject;
                if (!go.activeInHierarchy) continue;
                Component c = go.FindComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>Depth first, self first, as Unity searches children.</summary>
        static void Collect<T>(GameObject go, Type type, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go._components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in go._transform._children)
            {
                Collect(child._gameObject, type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }
    }
}
