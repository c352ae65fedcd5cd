// Plain stand-in for Unity's scene content: blank placeholder objects, prefabs and assets where the scene or the art would have them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Blank stand-ins for what the scene and the art hold: a null serialized reference gets a blank
    /// child object with that component (or the host root that has it), lists start empty, asset
    /// fields (and the sprite of a renderer made here) get blank assets. On a placeholder object
    /// GetComponent&lt;T&gt;() adds a missing T and fills it the same way, except its public links to other objects.
    /// </summary>
    internal static class Placeholders
    {
        /// <summary>How deep the fill goes into the placeholders' own fields.</summary>
        const int MaxDepth = 3;

        /// <summary>The component that GetComponent on a placeholder adds for T, or null when T can't be added.</summary>
        static Type Concrete(Type t)
        {
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
            return t;
        }

        /// <summary>The host's root objects; a field of one of their component types points at them.</summary>
        internal static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>GetComponent on a placeholder: adds the missing component, fills its fields, then wakes it.</summary>
        internal static Component AddMissing(GameObject go, Type type)
        {
            Type t = Concrete(type);
            return t == null ? null : AddHeld(go, t, false, null);
        }

        /// <summary>
        /// A blank object under parent (a prefab's child when parent is one) with that component, its
        /// null serialized references filled as the roots' are, except the fields named in keepEmpty.
        /// </summary>
        internal static Component AddObject(Transform parent, string name, Type type, string[] keepEmpty)
        {
            return AddHeld(NewObject(name, parent), type, true, keepEmpty);
        }

        /// <summary>Adds and fills the component while scripts wait, then wakes the object unless they still wait.</summary>
        static Component AddHeld(GameObject go, Type type, bool links, string[] keepEmpty)
        {
            bool hold = World.HoldAwake;
            World.HoldAwake = true;
            Component made;
            try
            {
                made = AddAndFill(go, type, RootComponents(), 1, links, keepEmpty);
            }
            finally
            {
                World.HoldAwake = hold;
            }
            if (!hold) World.WakeTree(go);
            return made;
        }

        internal static GameObject NewObject(string name, Transform parent)
        {
            bool asset = parent != null && parent._gameObject._isAsset;
            GameObject go = new GameObject(name, asset, false);
            go._isPlaceholder = true;
            if (parent != null) go._transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A blank prefab: a template outside the scene, copied by Instantiate.</summary>
        internal static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name, true, false);
            go._isPlaceholder = true;
            return go;
        }

        internal static Object BlankAsset(Type t, string name)
        {
            Object asset;
            if (t == typeof(Sprite)) asset = Sprite.Blank(name);
            else if (t == typeof(Texture) || t == typeof(Texture2D)) asset = new Texture2D(16, 16);
            else if (t == typeof(Material)) asset = new Material(name);
            else if (typeof(ScriptableObject).IsAssignableFrom(t)) asset = t.IsAbstract ? null : ScriptableObject.CreateInstance(t);
            else if (t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) asset = null;
            else asset = (Object)Activator.CreateInstance(t, true);
            if (asset != null) asset.name = name;
            return asset;
        }

        /// <summary>Blank assets in the null asset fields of a loaded asset.</summary>
        internal static void FillAssets(Object asset)
        {
            foreach (FieldInfo f in Serialized.FieldsOf(asset.GetType()))
            {
                Type t = f.FieldType;
                if (!ReferenceEquals(f.GetValue(asset), null) || !typeof(Object).IsAssignableFrom(t)) continue;
                if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(t)) continue;
                f.SetValue(asset, BlankAsset(t, f.Name));
            }
        }

        /// <summary>Fills the null serialized references of the roots' components (see the class summary).</summary>
        internal static void Fill()
        {
            List<Component> rootComponents = RootComponents();
            foreach (Component c in rootComponents.ToArray()) FillFields(c, rootComponents, 0, true);
        }

        static List<Component> RootComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject root in Roots)
            {
                if (root._destroyed) continue;
                foreach (Component c in root._components) if (!(c is Transform) && !c._destroyed) list.Add(c);
            }
            return list;
        }

        static void FillFields(Component owner, List<Component> rootComponents, int depth, bool links, string[] keepEmpty = null)
        {
            foreach (FieldInfo f in Serialized.FieldsOf(owner.GetType()))
            {
                if (keepEmpty != null && Array.IndexOf(keepEmpty, f.Name) >= 0) continue;
                Type t = f.FieldType;
                object value = f.GetValue(owner);
                if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    // An engine component made here shows a blank asset (a renderer's sprite...), as the scene's would.
                    if (value == null && typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                    {
                        f.SetValue(owner, BlankAsset(t, owner._gameObject.name));
                    }
                    continue;
                }
                if (t.IsArray || Serialized.IsList(t))
                {
                    if (value == null) f.SetValue(owner, Serialized.NewEmptyCollection(t));
                    continue;
                }
                if (value != null) continue;
                if (t == typeof(string)) { f.SetValue(owner, string.Empty); continue; }
                if (Serialized.IsPlainClass(t)) { f.SetValue(owner, Serialized.NewPlain(t)); continue; }
                if (!typeof(Object).IsAssignableFrom(t)) continue;
                // A component added at run time (a prefab's) leaves its public links to other objects to the code that sets them.
                if (!links && f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)) && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))) continue;
                if (t == typeof(GameObject))
                {
                    if (depth >= MaxDepth) continue;
                    f.SetValue(owner, NewObject(f.Name, owner._gameObject._transform));
                    continue;
                }
                if (!typeof(Component).IsAssignableFrom(t))
                {
                    f.SetValue(owner, BlankAsset(t, f.Name));
                    continue;
                }
                Component root = RootMatch(t, rootComponents);
                if (root != null) { f.SetValue(owner, root); continue; }
                if (depth >= MaxDepth) continue;
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    GameObject child = NewObject(f.Name, owner._gameObject._transform);
                    if (t == typeof(RectTransform)) World.EnsureRectTransform(child);
                    f.SetValue(owner, child._transform);
                    continue;
                }
                Type concrete = Concrete(t);
                if (concrete == null || !t.IsAssignableFrom(concrete)) continue;
                GameObject holder = NewObject(f.Name, owner._gameObject._transform);
                f.SetValue(owner, AddAndFill(holder, concrete, rootComponents, depth + 1, links));
            }
        }

        /// <summary>Adds the component (with those it requires) and fills the fields of each one added.</summary>
        static Component AddAndFill(GameObject go, Type type, List<Component> rootComponents, int depth, bool links, string[] keepEmpty = null)
        {
            int before = go._components.Count;
            Component made = World.AddComponent(go, type);
            for (int i = before; i < go._components.Count; i++) FillFields(go._components[i], rootComponents, depth, links, keepEmpty);
            return made;
        }

        /// <summary>A root component of exactly that type.</summary>
        static Component RootMatch(Type t, List<Component> rootComponents)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return null;
            foreach (Component c in rootComponents) if (c.GetType() == t && !c._destroyed) return c;
            return null;
        }
    }
}
