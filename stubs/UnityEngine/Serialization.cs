// Plain stand-in for Unity's serialization as Instantiate uses it: which fields are serialized, and copying them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Unity's rule for serialized fields, cached per type.</summary>
    internal static class Serialized
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes included.</summary>
        internal static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                List<FieldInfo> own = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(Declared)) if (IsSerialized(f)) own.Add(f);
                list.InsertRange(0, own);
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (IsList(t)) return IsElementType(t.GetGenericArguments()[0]);
            return IsElementType(t);
        }

        static bool IsElementType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t) || t.IsAbstract || t.IsInterface || t.IsPointer) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return Attribute.IsDefined(t, typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>A plain serializable class or struct (not an engine object, list or simple value).</summary>
        internal static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsArray && !IsList(t) && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && IsElementType(t);
        }

        internal static object NewEmptyCollection(Type t)
        {
            return t.IsArray ? (object)Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
        }

        internal static object NewPlain(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return null; }
        }
    }

    /// <summary>Instantiate: copies an object tree with its components' serialized fields.</summary>
    internal static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original)._gameObject;
            if (src == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(src, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
            copy.name = src.name + "(Clone)";

            Transform tf = copy._transform, srcTf = src._transform;
            if (parent != null)
            {
                tf._parent = parent;
                parent._children.Add(tf);
            }
            if (position.HasValue)
            {
                tf.position = position.Value;
                tf.rotation = rotation.Value;
            }
            else if (parent == null ? srcTf._parent != null : worldPositionStays)
            {
                tf.position = srcTf.position;
                tf.rotation = srcTf.rotation;
            }

            World.ActiveChanged(copy, false);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name, false, src._transform is RectTransform);
            g._activeSelf = src._activeSelf;
            g._isPlaceholder = src._isPlaceholder;
            map[src] = g;
            foreach (Component c in src._components)
            {
                if (c._destroyed) continue;
                Component nc;
                if (c is Transform)
                {
                    nc = g._transform;
                }
                else
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    World.Attach(g, nc);
                }
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src._transform._children)
            {
                GameObject cc = CopyTree(child._gameObject, map, pairs);
                cc._transform._parent = g._transform;
                g._transform._children.Add(cc._transform);
            }
            return g;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = original is Material
                ? new Material((Material)original)
                : (Object)Activator.CreateInstance(original.GetType(), true);
            if (!(original is Material)) CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) World.AwakenAsset(copy);
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Serialized.FieldsOf(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        /// <summary>References inside the copied tree point at the copies; plain classes and lists are copied by value.</summary>
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                if (type == typeof(string)) return string.Empty;
                if (type.IsArray || Serialized.IsList(type)) return Serialized.NewEmptyCollection(type);
                if (Serialized.IsPlainClass(type) && depth < MaxDepth) return Serialized.NewPlain(type);
                return null;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            if (t.IsArray)
            {
                Array a = (Array)value;
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (Serialized.IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) nl.Add(CopyValue(e, et, map, depth + 1));
                return nl;
            }
            if (depth >= MaxDepth) return null;
            object copy = Serialized.NewPlain(t);
            if (copy != null) CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
