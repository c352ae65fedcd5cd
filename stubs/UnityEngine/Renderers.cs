// Plain stand-in for Unity's renderers and assets: Renderer, SpriteRenderer, SpriteMask, Material, Texture, Sprite, SpriteAtlas, AudioClip, Animator, Camera, Grid, colliders, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How a texture is sampled.</summary>
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    /// <summary>How a sprite renderer behaves with sprite masks.</summary>
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    /// <summary>A material: named shader properties, held as set.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        internal Material(string name)
        {
            this.name = name;
            _colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> p in source._floats) _floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in source._colors) _colors[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { Color c; return _colors.TryGetValue(name, out c) ? c : Color.clear; }

        /// <summary>The default sprite material of the current world (remade on EngineHost.Reset).</summary>
        internal static Material SpritesDefault
        {
            get
            {
                if (IsDead(_spritesDefault)) _spritesDefault = new Material("Sprites-Default");
                return _spritesDefault;
            }
        }
        internal static Material _spritesDefault;
    }

    /// <summary>Base of textures: size and filter mode.</summary>
    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
    }

    /// <summary>A 2D texture; holds only its size.</summary>
    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    /// <summary>A sprite: a rectangle of a texture and its pixels per unit.</summary>
    public class Sprite : Object
    {
        [SerializeField] Rect m_Rect;
        [SerializeField] float m_PixelsPerUnit = 100f;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.m_Rect = rect;
            s.m_PixelsPerUnit = pixelsPerUnit;
            return s;
        }

        /// <summary>A blank 16x16 sprite (one unit at 16 pixels per unit).</summary>
        internal static Sprite Blank(string name)
        {
            Sprite s = Create(null, new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f), 16f);
            s.name = name;
            return s;
        }

        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
    }

    /// <summary>Base of renderers: visibility, sorting and material.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] internal Material m_Material;
        bool _ownMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        /// <summary>The material shared with other renderers.</summary>
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; _ownMaterial = false; } }

        /// <summary>This renderer's own material: the shared one is copied on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && !IsDead(m_Material))
                {
                    m_Material = new Material(m_Material);
                    m_Material.name = m_Material.name + " (Instance)";
                }
                _ownMaterial = true;
                return m_Material;
            }
            set { m_Material = value; _ownMaterial = true; }
        }
    }

    /// <summary>Draws a sprite (here: holds what is set).</summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] SpriteMaskInteraction m_MaskInteraction;

        public SpriteRenderer() { m_Material = Material.SpritesDefault; }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        /// <summary>Drawn size in units (as for a sliced or tiled sprite).</summary>
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }
    }

    /// <summary>A sprite mask; draws nothing here.</summary>
    public class SpriteMask : Renderer
    {
    }

    /// <summary>A sound asset; no content.</summary>
    public class AudioClip : Object
    {
        internal AudioClip() { }

    }

    /// <summary>An animator controller asset; no content.</summary>
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>An animator: controller and speed are held; no animation runs here, so Play and SetFloat have nothing to drive.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        /// <summary>The state last played.</summary>
        public string StateName { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime) { StateName = stateName; }

        public void SetFloat(string name, float value) { }
    }

    /// <summary>An orthographic camera: screen points convert to world points through its transform and size.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in World.LiveObjects(typeof(Camera), false))
                {
                    if (((Camera)o).enabled) return (Camera)o;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize, w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            Transform tf = transform;
            return tf.position + tf.rotation * local;
        }
    }

    /// <summary>A grid layout; nothing is laid out here.</summary>
    public class Grid : Behaviour
    {
    }

    /// <summary>A box collider: its box is only hit by the event system's raycasts; nothing collides here.</summary>
    public class BoxCollider2D : Behaviour
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] Vector2 m_Offset;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>Whether the world point lies in the box: offset and size in local units, scaled as the transform is.</summary>
        internal bool Contains(Vector2 point)
        {
            Transform tf = transform;
            Vector2 centre = tf.TransformPoint(m_Offset), half = Vector3.Scale(tf.lossyScale, m_Size) * 0.5f;
            return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(half.x) && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(half.y);
        }
    }

    /// <summary>A particle system; draws nothing.</summary>
    public class ParticleSystem : Component
    {
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A sprite atlas; GetSprite gives a blank sprite of that name.</summary>
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) { return Sprite.Blank(name); }
    }
}
