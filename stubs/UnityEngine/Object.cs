// Plain stand-in for Unity's UnityEngine.Object, ScriptableObject and MissingReferenceException.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine holds. A destroyed object compares equal to null, as Unity's
    /// overloaded null check does.
    /// </summary>
    public class Object
    {
        static int _nextInstanceId;

        /// <summary>
        /// IDs in this stub start at 1 and rise by one for each object made, counted across all
        /// subclasses. Unity promises only that an object's ID is unique and never 0, and its IDs
        /// can be negative.
        /// </summary>
        readonly int _instanceId = ++_nextInstanceId;
        string _name = string.Empty;
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? string.Empty; }

        public int GetInstanceID() { return _instanceId; }

        public override int GetHashCode() { return _instanceId; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>True for a null reference or a destroyed object.</summary>
        internal static bool IsDead(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null), rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull) return true;
            if (rhsNull) return lhs._destroyed;
            if (lhsNull) return rhs._destroyed;
            return lhs._instanceId == rhs._instanceId;
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !IsDead(exists); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { World.QueueDestroy(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, true, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in World.LiveObjects(type, false)) return o;
            return null;
        }
    }

    /// <summary>A data asset; made with CreateInstance or loaded by Resources.Load.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            World.AwakenAsset(so);
            return so;
        }
    }

    /// <summary>Thrown when a destroyed object is used.</summary>
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
