using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Text drawn with sprite glyphs from the font atlas of the current language: one WorldTextPart per
/// character, laid out in a row. UpdateText can hide part of the text: hidden characters show as
/// "?", and the character at the edge of the revealed part is drawn under mosaic tiles.
/// </summary>
[ExecuteInEditMode]
public class WorldText : ObjectBase
{
    public enum AlignType
    {
        LEFT,
        CENTER,
        RIGHT,
    }

    /// <summary>
    /// Reveal steps per character: a character is covered by this many mosaic tiles.
    /// </summary>
    protected const int MOSAIC_CNT = 4;
    protected const string SECRET_STR = "?";

    [SerializeField] protected string _text = string.Empty;
    [SerializeField] protected Color _color = Color.white;
    public AlignType Align = AlignType.LEFT;
    /// <summary>
    /// Space between two characters.
    /// </summary>
    public float Margin = 0f;

    [Space(5)]
    [SerializeField] protected SortingLayerName _sortingLayer = SortingLayerName._Parent;
    [SerializeField] protected MaskInteraction _maskInteraction = MaskInteraction._Parent;
    [SerializeField] protected int _sortingOrder = 0;

    protected TextType _type = TextType.STANDARD;
    /// <summary>
    /// Revealed share of the text, 0 to 100.
    /// </summary>
    protected int _percent = 100;
    protected List<WorldTextPart> _partList = new List<WorldTextPart>();
    protected Vector2 _size = Vector2.zero;
    protected Rect _localBounds = new Rect(0f, 0f, 0f, 0f);

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public string Text
    {
        get { return _text; }
        set { UpdateView(value); }
    }

    /// <summary>
    /// Colour of every character, alpha included.
    /// </summary>
    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            UpdateColor();
        }
    }

    public float Alpha
    {
        get { return _color.a; }
        set
        {
            _color.a = value;
            UpdateColor();
        }
    }

    /// <summary>
    /// Width and height of the laid-out text.
    /// </summary>
    public Vector2 Size { get { return _size; } }

    /// <summary>
    /// Area of the text in its own space; x depends on Align.
    /// </summary>
    public Rect LocalBounds { get { return _localBounds; } }

    /// <summary>
    /// One part per character, in order.
    /// </summary>
    public List<WorldTextPart> PartList { get { return _partList; } }

    /// <summary>
    /// Font atlas of the current language; English and others use the Japanese one.
    /// </summary>
    public SpriteAtlas FontAtlas
    {
        get
        {
            GameResource res = GameResource.Instance;
            if (res == null) { return null; }
            switch (GetLanguage())
            {
                case SystemLanguage.ChineseSimplified: return res.StandardZhCnFontAtlas;
                case SystemLanguage.ChineseTraditional: return res.StandardZhTwFontAtlas;
                case SystemLanguage.Korean: return res.StandardKoFontAtlas;
                default: return res.StandardJaFontAtlas;
            }
        }
    }

    public SortingLayerName SortingLayer
    {
        get { return _sortingLayer; }
        set
        {
            _sortingLayer = value;
            UpdateOrder();
        }
    }

    public MaskInteraction MaskInteraction
    {
        get { return _maskInteraction; }
        set
        {
            _maskInteraction = value;
            UpdateOrder();
        }
    }

    //--------------------------------------------------
    // Init
    //--------------------------------------------------

    public override bool Init()
    {
        if (!base.Init()) { return false; }

        // Text, colour or reveal set before Init are drawn now.
        Refresh();

        return true;
    }

    /// <summary>
    /// Language of the glyph tables, from the current I2 language code.
    /// </summary>
    public static SystemLanguage GetLanguage()
    {
        string code = I2.Loc.LocalizationManager.CurrentLanguageCode;
        if (string.IsNullOrEmpty(code)) { return SystemLanguage.Japanese; }
        switch (code)
        {
            case "zh-CN":
            case "zh":
            case "zh-Hans":
                return SystemLanguage.ChineseSimplified;
            case "zh-TW":
            case "zh-HK":
            case "zh-Hant":
                return SystemLanguage.ChineseTraditional;
            case "ko":
                return SystemLanguage.Korean;
            default:
                return SystemLanguage.Japanese;
        }
    }

    //--------------------------------------------------
    // View
    //--------------------------------------------------

    /// <summary>
    /// Shows text with only percent of it revealed (100 shows all of it).
    /// </summary>
    public void UpdateText(string text, int percent)
    {
        _text = (text != null) ? text : string.Empty;
        _percent = Mathf.Clamp(percent, 0, 100);
        Refresh();
    }

    /// <summary>
    /// Shows the whole text.
    /// </summary>
    protected void UpdateView(string text)
    {
        UpdateText(text, 100);
    }

    /// <summary>
    /// Rebuilds the parts for the current text, language and type, then lays them out.
    /// </summary>
    public virtual void Refresh()
    {
        SystemLanguage lang = GetLanguage();
        bool hasAtlas = FontAtlas != null;
        int length = _text.Length;
        int releaseCnt = Mathf.FloorToInt(length * MOSAIC_CNT * _percent / 100f);

        for (int i = 0; i < length; i++)
        {
            // How many of this character's reveal steps are done: none shows "?", all shows the
            // character, the ones between show it under the remaining mosaic tiles.
            int partRelease = (100 <= _percent) ? MOSAIC_CNT : Mathf.Clamp(releaseCnt - i * MOSAIC_CNT, 0, MOSAIC_CNT);
            bool isSpecial = 0 < partRelease && partRelease < MOSAIC_CNT;
            string str = (0 < partRelease) ? _text.Substring(i, 1) : SECRET_STR;

            WorldTextPart part = GetPart(i, isSpecial);
            part.Type = _type;
            // Without an atlas (nothing loaded yet) the part stays blank.
            part.UpdateView(hasAtlas ? str : string.Empty, lang);

            if (isSpecial)
            {
                part.InitMosaic(i);
                int tileCnt = GetMosaicTileCnt(part);
                for (int t = 0; t < tileCnt; t++)
                {
                    part.ReleaseMosaic(t, partRelease * tileCnt / MOSAIC_CNT <= t);
                }
            }
        }

        // Parts beyond the text are dropped.
        for (int i = _partList.Count - 1; length <= i; i--)
        {
            RemovePart(i);
        }

        UpdateColor();
        UpdateLayout();
    }

    /// <summary>
    /// Space after character idx of a text of the given length.
    /// </summary>
    protected virtual float GetMargin(int length, int idx)
    {
        return Margin;
    }

    /// <summary>
    /// Places the parts in a row from their sizes and works out Size and LocalBounds.
    /// </summary>
    protected void UpdateLayout()
    {
        int length = _partList.Count;
        float width = 0f;
        float height = 0f;
        float[] centerArr = new float[length];
        for (int i = 0; i < length; i++)
        {
            Rect rect = _partList[i].Rect;
            centerArr[i] = width + rect.width * 0.5f;
            width += rect.width;
            if (i < length - 1) { width += GetMargin(length, i); }
            height = Mathf.Max(height, rect.height);
        }

        float left = 0f;
        switch (Align)
        {
            case AlignType.CENTER: left = -width * 0.5f; break;
            case AlignType.RIGHT: left = -width; break;
        }

        for (int i = 0; i < length; i++)
        {
            _partList[i].transform.localPosition = new Vector3(left + centerArr[i], 0f, 0f);
        }

        _size = new Vector2(width, height);
        _localBounds = new Rect(left, -height * 0.5f, width, height);
    }

    protected void UpdateColor()
    {
        for (int i = 0; i < _partList.Count; i++)
        {
            _partList[i].Renderer.color = _color;
        }
    }

    protected void UpdateOrder()
    {
        for (int i = 0; i < _partList.Count; i++)
        {
            UpdateOrder(_partList[i]);
        }
    }

    /// <summary>
    /// Applies the sorting layer and mask; _Parent keeps what the part has. The order stays.
    /// </summary>
    protected void UpdateOrder(WorldTextPart part)
    {
        SpriteRenderer rdr = part.Renderer;
        string layerName = (_sortingLayer != SortingLayerName._Parent) ? _sortingLayer.ToString() : rdr.sortingLayerName;
        // MaskInteraction has SpriteMaskInteraction's numbers.
        SpriteMaskInteraction mask = (_maskInteraction != MaskInteraction._Parent) ? (SpriteMaskInteraction)(int)_maskInteraction : rdr.maskInteraction;
        part.UpdateOrder(layerName, rdr.sortingOrder, mask);
    }

    //--------------------------------------------------
    // Parts
    //--------------------------------------------------

    /// <summary>
    /// The part at idx, of the wanted kind (plain or with mosaic), reused or made.
    /// </summary>
    protected WorldTextPart GetPart(int idx, bool isSpecial)
    {
        if (idx < _partList.Count)
        {
            WorldTextPart cur = _partList[idx];
            if ((cur is WorldTextPartSpecial) == isSpecial) { return cur; }
            DestroyPart(cur);
            _partList[idx] = CreatePart(isSpecial);
            return _partList[idx];
        }

        WorldTextPart part = CreatePart(isSpecial);
        _partList.Add(part);
        return part;
    }

    protected WorldTextPart CreatePart(bool isSpecial)
    {
        WorldTextPart part = isSpecial
            ? WorldTextPartSpecial.Create(this, string.Empty, transform)
            : WorldTextPart.Create(this, string.Empty, transform);
        part.Renderer.sortingOrder = _sortingOrder;
        UpdateOrder(part);
        return part;
    }

    protected void RemovePart(int idx)
    {
        DestroyPart(_partList[idx]);
        _partList.RemoveAt(idx);
    }

    protected void DestroyPart(WorldTextPart part)
    {
        // Hidden at once; the object itself goes at the end of the frame.
        part.gameObject.SetActive(false);
        Destroy(part.gameObject);
    }

    /// <summary>
    /// Number of mosaic tiles of a special part: the ObjectRenderers below it.
    /// </summary>
    protected int GetMosaicTileCnt(WorldTextPart part)
    {
        ObjectRenderer[] rdrArr = part.GetComponentsInChildren<ObjectRenderer>(true);
        int cnt = 0;
        for (int i = 0; i < rdrArr.Length; i++)
        {
            if (rdrArr[i] != part) { cnt++; }
        }
        return cnt;
    }
}
