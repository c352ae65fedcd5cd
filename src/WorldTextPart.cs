/**
 * @file   WorldTextPart.cs
 * @brief  ワールド座標付きテキストのパーツ.
 * @date   2018-07-06
 */

using System.Collections.Generic;
using UnityEngine;

using System.Text.RegularExpressions;

/**
 * ワールド座標付きテキストのパーツ.
 */
[ExecuteInEditMode]
[RequireComponent( typeof( SpriteRenderer ) )]
public class WorldTextPart : ObjectRenderer
{
    /** 親 */
    protected WorldText _parent;

    /** デバッグ用テキスト */
    [SerializeField]
    protected string _debugTxt = string.Empty;

    /** テキスト */
    public string Text{ protected set; get; }

    /** 矩形サイズ */
    private Vector2 _size = Vector2.zero;

    /** 矩形 */
    public Rect Rect { get{ return new Rect( transform.localPosition, _size ); } }
    
    /** テキストの切り替わりIDです */
    public TextType Type = TextType.STANDARD;

    /** 言語 */
    public SystemLanguage Language = SystemLanguage.Japanese;

    /** 一時管理変数 */
    protected Sprite _tempSpr = null;
 
    /**
     * 生成.
     *
     * @param[in]  parent   親.
     * @param[in]  str      文字列.
     * @param[in]  parentTf 設定する親
     * @return ワールドテキストのパーツ
     */
    public static WorldTextPart Create( WorldText parent, string str, Transform parentTf )
    {
        // オブジェクト生成.
        GameObject obj = new GameObject( "WorldTextPart" );
        // Parents the new object under parentTf and zeroes its local position, so the part starts
        // at the parent's origin until its caller moves it; Rect later reads this local position
        // as its corner.
        obj.transform.parent         = parentTf;
        obj.transform.localPosition  = Vector3.zero;
        // The SpriteRenderer is added before the part component, which the class marks as
        // required, so the renderer already exists when Init runs.
        obj.AddComponent<SpriteRenderer>();

        // Init(parent) stores the parent, then runs the base initialization and an empty view
        // update; its return value is not checked, so the part is returned even if initialization
        // fails.
        WorldTextPart part = obj.AddComponent<WorldTextPart>();
        part.Init( parent );

        return part;
    }
    
    /** 所持アトラスのスプライトの破棄 */
    public static void DestroyAllSprites()
    {
        // Walks every atlas bucket of the static cache, which all parts share, and destroys each
        // sprite stored in it.
        foreach( string key in _sprDic.Keys ){
            Dictionary<string, Sprite> spritesDic = _sprDic[key];
            foreach( string sprKey in spritesDic.Keys ){
                Destroy( spritesDic[sprKey] );
            }
        }
        // Emptying the outer dictionary means the next GetSprite call for any atlas asks the atlas
        // again and rebuilds that atlas's bucket.
        _sprDic.Clear();
    }

    /** スプライト取得用のパスをキー変数 */
    protected static Dictionary<string, Dictionary<string, Sprite>> _sprDic 
        = new Dictionary<string, Dictionary<string, Sprite>>();

    /**
     * 初期化.
     *
     * @return 初期化に成功した場合はtrue.
     */
    public override bool Init()
    {
        // When the base initialization fails, the method returns before resetting the view or the
        // scale.
        if( !base.Init() ){
            return false;
        }

        // An empty value makes GetPath return an empty name in every language branch, so the part
        // starts hidden with the 4 by 4 placeholder size, and GetSprite, which needs _parent, is
        // not reached.
        UpdateView( string.Empty );
        transform.localScale = new Vector3( 1f, 1f, 1f );

        return true;
   }

    /**
     * 初期化.
     *
     * @param[in]  parent 親.
     * @return 初期化に成功した場合はtrue.
     */
    public bool Init( WorldText parent )
    {
        // _parent must be set before any non-empty UpdateView call, because GetSprite reads the
        // parent's FontAtlas.
        _parent = parent;

        return Init();
    }

    /** 破棄ハンドラ */
    protected void OnDestroy()
    {
        // Only the renderer's reference is dropped; the sprite itself stays in the shared cache
        // and is destroyed only by DestroyAllSprites.
        Renderer.sprite = null;
    }

    /**
     * スプライトを取得する
     * 
     * @return スプライト
     */
    protected Sprite GetSprite( string fmtStr )
	{
		// The atlas's ToString result is the outer cache key, so two atlases with the same string
		// form share one bucket of sprites.
		string key = _parent.FontAtlas.ToString();
		// A bucket is created the first time an atlas key is seen.
		if( !_sprDic.ContainsKey( key ) ){
			_sprDic.Add( key, new Dictionary<string, Sprite>() );
		}
		var sprites = _sprDic[ key ];
			
		// A cached name returns without asking the atlas again, and this includes a null stored by
		// an earlier failed lookup.
		if( sprites.ContainsKey( fmtStr ) ){
			return sprites[fmtStr];
		}

		// Whatever the atlas returns, null included, is cached under the name, so each name is
		// requested from the atlas only once per atlas key.
		Sprite spr = _parent.FontAtlas.GetSprite( fmtStr );
		sprites.Add( fmtStr, spr );
		
		return spr;
	}

    /**
     * オーダー更新
     *
     * @param[in]  layerName
     * @param[in]  order
     * @param[in]  mask
     */
    virtual public void UpdateOrder( string layerName, int order, SpriteMaskInteraction mask )
    {
        // Applies the sorting layer, mask interaction and order straight to this part's renderer;
        // the special subclass extends this to its mosaic renderers.
        Renderer.sortingLayerName = layerName;
        Renderer.maskInteraction  = mask;
        Renderer.sortingOrder     = order;
    }
    
    /**
     * ビュー更新
     *
     * @param[in]  value
     * @param[in]  lang
     */
    public void UpdateView( string value, SystemLanguage lang )
    {
        // Language is stored first because GetPath picks its lookup table from it and
        // UpdateViewInner sizes Simplified Chinese sprites by it.
        Language = lang;
        UpdateView( value );
    }
    
    /**
     * ビュー更新
     *
     * @param[in]  value
     */
    public void UpdateView( string value )
    {
        // The value becomes a sprite name such as "font_jp_a" for "ア", or an empty string when no
        // sprite is mapped for it.
        string fmtStr = GetPath( value );

        UpdateViewInner( value, fmtStr );
    }
    /**
     * テキストのスプライト取得する外側ビュー更新(上記から)
     *
     * @param[in]  value
     * @param[in]  fmtStr
     */
    protected void UpdateViewInner( string value, string fmtStr )
    {
        // Placeholder size used whenever the part is hidden, so Rect still has a non-zero 4 by 4
        // extent.
        var tmpSize = new Vector2( 4f, 4f );
        
        // An empty name hides the object and clears Text and _debugTxt, so a hidden part reports
        // no text.
        if( fmtStr.Length <= 0 ){
            gameObject.SetActive( false );
            Text = string.Empty;
            _debugTxt = string.Empty;
            _size = tmpSize;
            return;
        }

        // Text keeps the caller's value, while the serialized _debugTxt holds the resolved sprite
        // name where the inspector can show it.
        gameObject.SetActive( true );
        Text = value;
        _debugTxt = fmtStr;
        // The lookup goes through the shared static cache before the atlas.
        Sprite spr = GetSprite( fmtStr );
        if( spr != null ){
            Renderer.sprite = spr;
            // The size in world units is the sprite's pixel rectangle divided by its pixels per
            // unit, e.g. a 64 by 64 sprite at 16 pixels per unit gives 4 by 4.
            switch( Language ){
                //中国
                case SystemLanguage.ChineseSimplified:
                    // For Simplified Chinese, a sprite with more than one pixel per unit gets a
                    // fixed 7 by 7 size instead of the derived one; at one pixel per unit or less
                    // the normal division applies.
                    if( 1f < spr.pixelsPerUnit ){
                        _size = new Vector2( 7f, 7f );
                    }else{
                        _size = spr.rect.size / spr.pixelsPerUnit;
                    }
                    break;
                //その他
                default:
                    _size = spr.rect.size / spr.pixelsPerUnit;
                    break;
            }
        }else{
            // A missing sprite hides the part and uses the placeholder size, but Text and
            // _debugTxt keep the values just set and the renderer keeps whatever sprite it had
            // before.
            gameObject.SetActive( false );
            _size = tmpSize;
        }
    }

    /**
     * モザイクの初期化
     *
     * @param[in]  partIdx
     */
    virtual public void InitMosaic( int partIdx ){}

    /**
     * モザイクの解除
     *
     * @param[in]  idx
     * @param[in]  isMosaic
     */
    virtual public void ReleaseMosaic( int idx, bool isMosaic ){}
    
    //サイズタイプ
    protected string GetTypeString()
    {
        // Only SCORE maps to "Score"; every other TextType value yields "Standard".
        switch( Type ){
            case TextType.SCORE:
                return "Score";
            default:
                return "Standard";
        }
    }
    /**
     * パスを取得する.
     *
     * @param[in]  value
     * @return スプライト名
     */
    protected string GetPath( string value )
    {
        var path   = GetTypeString();
        string kind = string.Empty;
        string part = value;
        string op   = string.Empty;
        
        //数字なら無視
        if( Regex.IsMatch(value, @"[0-9]") ){
            // A digit anywhere in value selects this branch before the letter and symbol checks,
            // and the value is used unchanged, so "5" becomes "font_5".
            kind = string.Empty;
            part = value;
        //英語なら小文字にする
        }else if( Regex.IsMatch(value, @"[A-Z]") ){
            kind = string.Empty;
            // The class is case-sensitive, so only uppercase ASCII reaches here and is lowered,
            // making "A" into "font_a"; lowercase letters fall through to the language tables,
            // none of which lists them.
            part = value.ToLower();
        //記号
        }else if( Regex.IsMatch(value, @"[\!\?\+\-\/\.%:×]") ){
            // Half-width symbols get the "_symbol" kind, so "!" becomes "font_symbol_ex"; a match
            // not listed in the switch keeps the raw value as its part.
            kind = "_symbol";
            switch( value ){
                case "!": part = "ex"; break;
                case "?": part = "qu"; break;
                case "+": part = "pl"; break;
                case "-": part = "mi"; break;
                case ".": part = "dot"; break;
                case "/": part = "slush"; break;
                case ":": part = "colon"; break;
                case "×": part = "ml"; break;
                case "%": part = "per"; break;
            }
        }else{
            // Everything else, including the full-width "？" and spaces, is looked up in the table
            // for the current Language; any language other than the two Chinese variants and
            // Korean uses the Japanese table.
            switch( Language ){
                case SystemLanguage.ChineseSimplified:  GetPathZhCn( value, out kind, out part, out op ); break;
                case SystemLanguage.ChineseTraditional: GetPathZhTw( value, out kind, out part, out op ); break;
                case SystemLanguage.Korean:             GetPathKo( value, out kind, out part, out op );    break;
                default:                                GetPathJa( value, out kind, out part, out op );    break;
            }
        }
        
        // An empty part, from an unmapped character or an empty value, gives an empty name, which
        // UpdateViewInner treats as the signal to hide the part.
        if( part.Length <= 0 ){
            return string.Empty;
        }

        // The name is "font", then the kind, then an underscore with the part, then the optional
        // suffix, e.g. "font_jp_a_2" for the small "ァ".
        string str = string.Format( "font{1}{2}{3}", path, kind, "_" + part, op );
        return str;
    }
    
    //日本語ファイル
    protected void GetPathJa( string value, out string kindStr, out string partStr, out string opStr )
	{
        // The kind is set even when no sprite matches; only an empty part marks the character as
        // unmapped.
        kindStr = "_jp";
        partStr = string.Empty;
        opStr   = string.Empty;

		// Only katakana in this range and the two voicing marks are looked up; a katakana inside
		// the range but absent from the switch, such as "ガ", leaves the part empty.
		if( Regex.IsMatch( value, @"[ァ-ン゛゜]" ) ){
			switch( value ){
				case "ア": partStr = "a";    break;
				case "イ": partStr = "i";    break;
				case "ウ": partStr = "u";    break;
				case "エ": partStr = "e";    break;
				case "オ": partStr = "o";    break;
				case "カ": partStr = "ka";   break;
				case "キ": partStr = "ki";   break;
				case "ク": partStr = "ku";   break;
				case "ケ": partStr = "ke";   break;
				case "コ": partStr = "ko";   break;
				case "サ": partStr = "sa";   break;
				case "シ": partStr = "si";   break;
				case "ス": partStr = "su";   break;
				case "セ": partStr = "se";   break;
				case "ソ": partStr = "so";   break;
				case "タ": partStr = "ta";   break;
				case "チ": partStr = "ti";   break;
				case "ツ": partStr = "tu";   break;
				case "テ": partStr = "te";   break;
				case "ト": partStr = "to";   break;
				case "ナ": partStr = "na";   break;
				case "ニ": partStr = "ni";   break;
				case "ヌ": partStr = "nu";   break;
				case "ネ": partStr = "ne";   break;
				case "ノ": partStr = "no";   break;
				case "ハ": partStr = "ha";   break;
				case "ヒ": partStr = "hi";   break;
				case "フ": partStr = "hu";   break;
				case "ヘ": partStr = "he";   break;
				case "ホ": partStr = "ho";   break;
				case "マ": partStr = "ma";   break;
				case "ミ": partStr = "mi";   break;
				case "ム": partStr = "mu";   break;
				case "メ": partStr = "me";   break;
				case "モ": partStr = "mo";   break;
				case "ヤ": partStr = "ya";   break;
				case "ユ": partStr = "yu";   break;
				case "ヨ": partStr = "yo";   break;
				case "ラ": partStr = "ra";   break;
				case "リ": partStr = "ri";   break;
				case "ル": partStr = "ru";   break;
				case "レ": partStr = "re";   break;
				case "ロ": partStr = "ro";   break;
				case "ワ": partStr = "wa";   break;
				case "ヲ": partStr = "wo";   break;
				case "ン": partStr = "n";    break;
				// Small kana reuse the romanized name of their full-size form and add the "_2"
				// suffix, so they resolve to a different sprite name from the full-size kana.
				case "ァ": partStr = "a";    opStr = "_2";break;
				case "ィ": partStr = "i";    opStr = "_2";break;
				case "ゥ": partStr = "u";    opStr = "_2";break;
				case "ェ": partStr = "e";    opStr = "_2";break;
				case "ォ": partStr = "o";    opStr = "_2";break;
				case "ッ": partStr = "tu";   opStr = "_2";break;
				case "ャ": partStr = "ya";   opStr = "_2";break;
				case "ュ": partStr = "yu";   opStr = "_2";break;
				case "ョ": partStr = "yo";   opStr = "_2";break;
				// The voicing marks are standalone parts with no suffix.
				case "゛": partStr = "daku";  break;
				case "゜": partStr = "handaku";  break;
			}
		}
	}

    //中国語(簡体)ファイル
    protected void GetPathZhCn( string value, out string kindStr, out string partStr, out string opStr )
	{
        // The "_zhcn4" kind is followed by a four-character code taken from the table below.
        kindStr = "_zhcn4";
        partStr = string.Empty;
        opStr   = string.Empty;

        //文字がない場合は抜ける
        if( value.Length <= 0 ){
            // Empty input returns with an empty part, which GetPath turns into an empty name.
            return;
        }
        
		//漢字 
		switch( value ){
			// There is no default branch, so an unlisted character leaves the part empty without
			// logging, unlike the Traditional Chinese and Korean tables.
			case "阿": partStr = "B0A2"; break;
			case "埃": partStr = "B0A3"; break;
			case "霸": partStr = "B0D4"; break;
			case "板": partStr = "B0E5"; break;
			case "薄": partStr = "B1A1"; break;
			case "齿": partStr = "B3DD"; break;
			case "慈": partStr = "B4C8"; break;
			case "蛋": partStr = "B5B0"; break;
			case "盗": partStr = "B5C1"; break;
			case "德": partStr = "B5C2"; break;
			case "顶": partStr = "B6A5"; break;
			case "顿": partStr = "B6D9"; break;
			case "芬": partStr = "B7D2"; break;
			case "风": partStr = "B7E7"; break;
			case "浮": partStr = "B8A1"; break;
			case "副": partStr = "B8B1"; break;
			case "高": partStr = "B8DF"; break;
			case "格": partStr = "B8F1"; break;
			case "冠": partStr = "B9DA"; break;
			case "海": partStr = "BAA3"; break;
			case "厚": partStr = "BAF1"; break;
			case "幻": partStr = "BBC3"; break;
			case "棘": partStr = "BCAC"; break;
			case "加": partStr = "BCD3"; break;
			case "甲": partStr = "BCD7"; break;
			case "尖": partStr = "BCE2"; break;
			case "剑": partStr = "BDA3"; break;
			case "江": partStr = "BDAD"; break;
			case "脚": partStr = "BDC5"; break;
			case "角": partStr = "BDC7"; break;
			case "结": partStr = "BDE1"; break;
			case "克": partStr = "BFCB"; break;
			case "类": partStr = "C0E0"; break;
			case "棱": partStr = "C0E2"; break;
			case "里": partStr = "C0EF"; break;
			case "伶": partStr = "C1E6"; break;
			case "龙": partStr = "C1FA"; break;
			case "掠": partStr = "C2D3"; break;
			case "马": partStr = "C2ED"; break;
			case "蒙": partStr = "C3C9"; break;
			case "母": partStr = "C4B8"; break;
			case "南": partStr = "C4CF"; break;
			case "鸟": partStr = "C4F1"; break;
			case "牛": partStr = "C5A3"; break;
			case "窃": partStr = "C7D4"; break;
			case "禽": partStr = "C7DD"; break;
			case "柔": partStr = "C8E1"; break;
			case "肉": partStr = "C8E2"; break;
			case "三": partStr = "C8FD"; break;
			case "神": partStr = "C9F1"; break;
			case "生": partStr = "C9FA"; break;
			case "食": partStr = "CAB3"; break;
			case "饰": partStr = "CACE"; break;
			case "兽": partStr = "CADE"; break;
			case "双": partStr = "CBAB"; break;
			case "斯": partStr = "CBB9"; break;
			case "特": partStr = "CCD8"; break;
			case "头": partStr = "CDB7"; break;
			case "王": partStr = "CDF5"; break;
			case "无": partStr = "CEDE"; break;
			case "物": partStr = "CEEF"; break;
			case "型": partStr = "D0CD"; break;
			case "形": partStr = "D0CE"; break;
			case "洋": partStr = "D1F3"; break;
			case "夜": partStr = "D2B9"; break;
			case "异": partStr = "D2EC"; break;
			case "翼": partStr = "D2ED"; break;
			case "鱼": partStr = "D3E3"; break;
			case "圆": partStr = "D4B2"; break;
			case "装": partStr = "D7B0"; break;
			case "嘴": partStr = "D7EC"; break;
			case "沱": partStr = "E3FB"; break;
			case "栉": partStr = "E8CE"; break;
			case "戟": partStr = "EAAA"; break;
			case "鹉": partStr = "F0C4"; break;
			case "鹦": partStr = "F0D0"; break;
			case "蜥": partStr = "F2E1"; break;
			case "参": partStr = "B2CE"; break;
			case "仓": partStr = "B2D6"; break;
			case "层": partStr = "B2E3"; break;
			case "成": partStr = "B3C9"; break;
			case "次": partStr = "B4CE"; break;
			case "观": partStr = "B9DB"; break;
			case "好": partStr = "BAC3"; break;
			case "掘": partStr = "BEF2"; break;
			case "库": partStr = "BFE2"; break;
			case "理": partStr = "C0ED"; break;
			case "礼": partStr = "C0F1"; break;
			case "每": partStr = "C3BF"; break;
			case "人": partStr = "C8CB"; break;
			case "日": partStr = "C8D5"; break;
			case "挖": partStr = "CDDA"; break;
			case "完": partStr = "CDEA"; break;
			case "整": partStr = "D5FB"; break;
			case "至": partStr = "D6C1"; break;
			case "化": partStr = "BBAF"; break;
			case "石": partStr = "CAAF"; break;
			case "收": partStr = "CAD5"; break;
			case "藏": partStr = "B2D8"; break;
			// The full-width question mark needs its own entry, because only the half-width "?" is
			// caught by the symbol branch.
			case "？": partStr = "A3BF"; break;
			// A space leaves the part empty, so it produces a hidden part with the placeholder
			// size.
			case " ": break;
		}
	}
	
    //中国語(繁体)ファイル
    protected void GetPathZhTw( string value, out string kindStr, out string partStr, out string opStr )
    {
        // Uses the same scheme as the Simplified table with the "_zhtw4" kind and its own codes;
        // characters listed in both tables map to different codes here.
        kindStr = "_zhtw4";
        partStr = string.Empty;
        opStr   = string.Empty;

        //文字がない場合は抜ける
        if( value.Length <= 0 ){
            return;
        }

		//漢字 
		switch( value ){
			case "三": partStr = "A454"; break;
			case "幻": partStr = "A4DB"; break;
			case "牛": partStr = "A4FB"; break;
			case "王": partStr = "A4FD"; break;
			case "加": partStr = "A55B"; break;
			case "母": partStr = "A5C0"; break;
			case "生": partStr = "A5CD"; break;
			case "甲": partStr = "A5D2"; break;
			case "尖": partStr = "A679"; break;
			case "江": partStr = "A6BF"; break;
			case "肉": partStr = "A6D7"; break;
			case "伶": partStr = "A744"; break;
			case "克": partStr = "A74A"; break;
			case "形": partStr = "A7CE"; break;
			case "里": partStr = "A8BD"; break;
			case "夜": partStr = "A95D"; break;
			case "板": partStr = "AA4F"; break;
			case "沱": partStr = "AA62"; break;
			case "物": partStr = "AAAB"; break;
			case "芬": partStr = "AAE2"; break;
			case "阿": partStr = "AAFC"; break;
			case "冠": partStr = "AB61"; break;
			case "南": partStr = "AB6E"; break;
			case "厚": partStr = "AB70"; break;
			case "型": partStr = "ABAC"; break;
			case "柔": partStr = "AC58"; break;
			case "洋": partStr = "AC76"; break;
			case "風": partStr = "ADB7"; break;
			case "食": partStr = "ADB9"; break;
			case "埃": partStr = "AE4A"; break;
			case "格": partStr = "AEE6"; break;
			case "海": partStr = "AEFC"; break;
			case "浮": partStr = "AF42"; break;
			case "特": partStr = "AF53"; break;
			case "神": partStr = "AFAB"; break;
			case "馬": partStr = "B0A8"; break;
			case "高": partStr = "B0AA"; break;
			case "偷": partStr = "B0BD"; break;
			case "副": partStr = "B0C6"; break;
			case "掠": partStr = "B1B0"; break;
			case "異": partStr = "B2A7"; break;
			case "蛋": partStr = "B34A"; break;
			case "頂": partStr = "B3BB"; break;
			case "魚": partStr = "B3BD"; break;
			case "鳥": partStr = "B3BE"; break;
			case "戟": partStr = "B475"; break;
			case "斯": partStr = "B4B5"; break;
			case "棘": partStr = "B4C6"; break;
			case "無": partStr = "B54C"; break;
			case "盜": partStr = "B573"; break;
			case "結": partStr = "B5B2"; break;
			case "圓": partStr = "B6EA"; break;
			case "慈": partStr = "B74F"; break;
			case "禽": partStr = "B856"; break;
			case "稜": partStr = "B857"; break;
			case "腳": partStr = "B87D"; break;
			case "裝": partStr = "B8CB"; break;
			case "頓": partStr = "B979"; break;
			case "飾": partStr = "B9A2"; break;
			case "蒙": partStr = "BB58"; break;
			case "蜥": partStr = "BB68"; break;
			case "劍": partStr = "BC43"; break;
			case "嘴": partStr = "BC4C"; break;
			case "德": partStr = "BC77"; break;
			case "齒": partStr = "BEA6"; break;
			case "頭": partStr = "C059"; break;
			case "龍": partStr = "C073"; break;
			case "櫛": partStr = "C0CD"; break;
			case "翼": partStr = "C16C"; break;
			case "薄": partStr = "C1A1"; break;
			case "雙": partStr = "C2F9"; break;
			case "獸": partStr = "C37E"; break;
			case "類": partStr = "C3FE"; break;
			case "鵡": partStr = "C44D"; break;
			case "霸": partStr = "C551"; break;
			case "鸚": partStr = "C678"; break;
			case "角": partStr = "C8E9"; break;
			case "人": partStr = "A448"; break;
			case "日": partStr = "A4E9"; break;
			case "好": partStr = "A66E"; break;
			case "成": partStr = "A6A8"; break;
			case "次": partStr = "A6B8"; break;
			case "至": partStr = "A6DC"; break;
			case "完": partStr = "A7B9"; break;
			case "每": partStr = "A843"; break;
			case "挖": partStr = "ABF5"; break;
			case "倉": partStr = "ADDC"; break;
			case "庫": partStr = "AE77"; break;
			case "參": partStr = "B0D1"; break;
			case "掘": partStr = "B1B8"; break;
			case "理": partStr = "B27A"; break;
			case "層": partStr = "BC68"; break;
			case "整": partStr = "BEE3"; break;
			case "禮": partStr = "C2A7"; break;
			case "觀": partStr = "C65B"; break;
			case "化": partStr = "A4C6"; break;
			case "石": partStr = "A5DB"; break;
			case "收": partStr = "A6AC"; break;
			case "藏": partStr = "C2C3"; break;
			case "？": partStr = "A148"; break;
			
			default: 
				// Spaces stay empty without a log; any other unlisted character is reported as an
				// error and also leaves the part empty, so the part is hidden.
				if( value == " " ){ break; }
				Debug.LogErrorFormat( "WorldTextPart: 「{0}」(ZhTw)の指定がありません。", value ); 
	            break; 
		}
	}

    //韓国語ファイル
    protected void GetPathKo( string value, out string kindStr, out string partStr, out string opStr )
	{
        // Korean syllables use the "_ko4" kind with a code from the table below; as in the
        // Traditional Chinese table, unlisted characters are logged.
        kindStr = "_ko4";
        partStr = string.Empty;
        opStr   = string.Empty;

        //文字がない場合は抜ける
        if( value.Length <= 0 ){
            return;
        }
		
		//ハングル 
		switch( value ){
			case "가": partStr = "3021"; break;
			case "각": partStr = "3022"; break;
			case "고": partStr = "306D"; break;
			case "구": partStr = "3138"; break;
			case "그": partStr = "3157"; break;
			case "노": partStr = "336B"; break;
			case "니": partStr = "344F"; break;
			case "닉": partStr = "3450"; break;
			case "다": partStr = "3459"; break;
			case "돈": partStr = "3537"; break;
			case "두": partStr = "354E"; break;
			case "드": partStr = "3565"; break;
			case "디": partStr = "3570"; break;
			case "딜": partStr = "3574"; break;
			case "라": partStr = "3673"; break;
			case "랍": partStr = "3678"; break;
			case "로": partStr = "374E"; break;
			case "롤": partStr = "3751"; break;
			case "룡": partStr = "3766"; break;
			case "루": partStr = "3767"; break;
			case "류": partStr = "3779"; break;
			case "르": partStr = "3823"; break;
			case "리": partStr = "382E"; break;
			case "마": partStr = "3836"; break;
			case "메": partStr = "385E"; break;
			case "모": partStr = "3870"; break;
			case "목": partStr = "3871"; break;
			case "몬": partStr = "3873"; break;
			case "물": partStr = "3930"; break;
			case "벨": partStr = "3A27"; break;
			case "비": partStr = "3A71"; break;
			case "사": partStr = "3B67"; break;
			case "생": partStr = "3B7D"; break;
			case "센": partStr = "3C3E"; break;
			case "소": partStr = "3C52"; break;
			case "수": partStr = "3C76"; break;
			case "순": partStr = "3C78"; break;
			case "스": partStr = "3D3A"; break;
			case "시": partStr = "3D43"; break;
			case "식": partStr = "3D44"; break;
			case "실": partStr = "3D47"; break;
			case "아": partStr = "3E46"; break;
			case "안": partStr = "3E48"; break;
			case "알": partStr = "3E4B"; break;
			case "앙": partStr = "3E53"; break;
			case "양": partStr = "3E67"; break;
			case "에": partStr = "3F21"; break;
			case "엘": partStr = "3F24"; break;
			case "오": partStr = "3F40"; break;
			case "용": partStr = "3F6B"; break;
			case "우": partStr = "3F6C"; break;
			case "이": partStr = "404C"; break;
			case "익": partStr = "404D"; break;
			case "장": partStr = "4065"; break;
			case "조": partStr = "4136"; break;
			case "주": partStr = "4156"; break;
			case "지": partStr = "4176"; break;
			case "찰": partStr = "427B"; break;
			case "카": partStr = "442B"; break;
			case "칸": partStr = "442D"; break;
			case "케": partStr = "4449"; break;
			case "코": partStr = "445A"; break;
			case "크": partStr = "4529"; break;
			case "키": partStr = "4530"; break;
			case "킬": partStr = "4533"; break;
			case "타": partStr = "4538"; break;
			case "탈": partStr = "453B"; break;
			case "테": partStr = "4557"; break;
			case "토": partStr = "4564"; break;
			case "톱": partStr = "4569"; break;
			case "투": partStr = "4575"; break;
			case "트": partStr = "462E"; break;
			case "틀": partStr = "4632"; break;
			case "티": partStr = "463C"; break;
			case "파": partStr = "4644"; break;
			case "팔": partStr = "4648"; break;
			case "펠": partStr = "4667"; break;
			case "포": partStr = "4677"; break;
			case "푸": partStr = "472A"; break;
			case "프": partStr = "4741"; break;
			case "플": partStr = "4743"; break;
			case "피": partStr = "4747"; break;
			case "하": partStr = "474F"; break;
			case "해": partStr = "4758"; break;
			case "힙": partStr = "487C"; break;
			case "완": partStr = "3F4F"; break;
			case "성": partStr = "3C3A"; break;
			case "발": partStr = "395F"; break;
			case "굴": partStr = "313C"; break;
			case "방": partStr = "3966"; break;
			case "문": partStr = "392E"; break;
			case "자": partStr = "405A"; break;
			case "층": partStr = "437E"; break;
			case "창": partStr = "4322"; break;
			case "버": partStr = "3976"; break;
			case "는": partStr = "3442"; break;
			// The full-width "？" is listed here too, since only the half-width form matches the
			// symbol branch.
			case "？": partStr = "233F"; break;

			default: 
				// A space is the one unlisted value that skips the error log; its part stays
				// empty.
				if( value == " " ){ break; }
				Debug.LogErrorFormat( "WorldTextPart: 「{0}」(Ko)の指定がありません。", value ); 
	            break; 
		}
	}
}
