/**
 * @file   WorldTextPartSpecial.cs
 * @brief  ワールド座標付きテキストのパーツ特殊.
 * @date   2018-07-06
 */

using System.Collections.Generic;
using UnityEngine;

/**
 * ワールド座標付きテキストのパーツ特殊.
 */
[ExecuteInEditMode]
public class WorldTextPartSpecial : WorldTextPart
{
    /** リリースパーセント */
    [SerializeField, Range(0,100)]
    protected int _releasePercent = 100;
    /// <summary>
    /// Read-only access to the serialized percentage, which the Range attribute limits to 0 through
    /// 100 in the inspector.
    /// </summary>
    public int ReleasePercent { get { return _releasePercent; } } 

    /// <summary>
    /// Mosaic renderers are set up on the prefab; InitMosaic reads one brightness per entry from a
    /// four-value list, so this list must hold at most four entries.
    /// </summary>
    [SerializeField]
    protected List<ObjectRenderer> _mosaicList = new List<ObjectRenderer>();

    /**
     * 生成.
     *
     * @param[in]  parent   親.
     * @param[in]  str      文字列.
     * @param[in]  parentTf 設定する親
     * @return ワールドテキストのパーツ
     */
    public static new WorldTextPart Create( WorldText parent, string str, Transform parentTf )
    {
        // オブジェクト生成.
        GameObject obj = GameObject.Instantiate( GameResource.Instance.TextPartSpecialPrefab, parentTf ); 
        // Instantiate has already parented the object to parentTf; these lines set the parent
        // again and zero the local position so the part sits at the parent's origin.
        obj.transform.parent         = parentTf;
        obj.transform.localPosition  = Vector3.zero;

        // The prefab must carry a WorldTextPartSpecial component. If it does not, part is null and
        // Init throws.
        WorldTextPartSpecial part = obj.GetComponent<WorldTextPartSpecial>();
        part.Init( parent );

        return part;
    }
    /**
     * オーダー更新
     *
     * @param[in]  layerName
     * @param[in]  order
     * @param[in]  mask
     */
    override public void UpdateOrder( string layerName, int order, SpriteMaskInteraction mask )
    {
        base.UpdateOrder( layerName, order, mask );
        for( int i=0; i<_mosaicList.Count; ++i ){
            ObjectRenderer obj = _mosaicList[i];
            obj.Renderer.sortingLayerName = layerName;
            obj.Renderer.maskInteraction  = mask;
            // Mosaics share the part's layer and mask but draw one order above the text sprite, so
            // they cover it.
            obj.Renderer.sortingOrder     = order + 1;//最初のSpriteで考えられた
        }
    }
    
    /**
     * モザイクの初期化
     *
     * @param[in]  partIdx
     */
    override public void InitMosaic( int partIdx )
    {
        // Each mosaic is tinted with an opaque gray from GetMosaicColor and hidden; ReleaseMosaic
        // later shows or hides one of them by index.
        List<float> liColor = GetMosaicColor( partIdx );
        for( int i=0; i<_mosaicList.Count; ++i ){
            float col = liColor[i];
            _mosaicList[i].Renderer.color = new Color( col, col, col, 1f );
            _mosaicList[i].Hide( false );
        }
    }

    /**
     * モザイクの解除
     *
     * @param[in]  idx
     * @param[in]  isMosaic
     */
    override public void ReleaseMosaic( int idx, bool isMosaic )
    {
        // True shows the mosaic at idx and false hides it; idx must be a valid index into
        // _mosaicList.
        if( isMosaic ){
            _mosaicList[idx].Show( false );
        }else{
            _mosaicList[idx].Hide( false );
        }
    }

    /**
     * パーツごとにそれぞれ白っぽさを変える
     *
     * @param[in]    partIdx
     * @return 各モザイクの明るさ
     */
    protected List<float> GetMosaicColor( int partIdx )
    {
        // Eight shades start at 0.3 and rise by 0.08, so col7 is 0.3 + 7 × 0.08 = 0.86.
        float step = 0.08f;
        float col0 = 0.3f;
        float col1 = col0 + step;
        float col2 = col1 + step;
        float col3 = col2 + step;
        float col4 = col3 + step;
        float col5 = col4 + step;
        float col6 = col5 + step;
        float col7 = col6 + step;

        // Only the last decimal digit selects a pattern, so 3 and 13 get the same shades; a
        // multiple of ten or any negative index falls to the default pattern.
        switch( partIdx % 10 ){
            case 1: return new List<float> { col3, col5, col4, col1 };
            case 2: return new List<float> { col2, col0, col4, col6 };
            case 3: return new List<float> { col1, col2, col4, col3 };
            case 4: return new List<float> { col4, col2, col0, col1 };
            case 5: return new List<float> { col7, col3, col5, col2 };
            case 6: return new List<float> { col6, col2, col3, col4 };
            case 7: return new List<float> { col5, col1, col3, col7 };
            case 8: return new List<float> { col2, col3, col5, col7 };
            case 9: return new List<float> { col1, col2, col6, col4 };
            default:return new List<float> { col6, col2, col4, col0 };
        }
    }
}
