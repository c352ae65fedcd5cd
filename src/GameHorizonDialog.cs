/*
 * Opens and closes a dialog with two frame bars and a SpriteMask between them. The mask's y scale
 * follows the gap between the bars on every tween update. Init records the mask's scene scale as
 * the fully open size. Show and Hide recompute the bar positions from that size.
 */
using UnityEngine;
using DG.Tweening;

//============================================================
//上下のフレームで開閉するダイアログの基底クラス
//============================================================
public class GameHorizonDialog: GameDialog
{
    [SerializeField]
    protected Transform _frameTopTf;
    
    [SerializeField]
    protected Transform _frameBottomTf;
    
    [SerializeField]
    protected SpriteMask _mask;

    /// <summary>
    /// The mask's y scale is multiplied by this to get the opening height, so a scale of 1 equals
    /// 100 units.
    /// </summary>
    protected float _maskSizeRate = 100f; //1.0% = 1.0px
    
    protected float _fadeinScale = 1f;


    //Init
    public override bool Init()
    {
        // Read before base.Init, so the fully open size comes from the scale set in the scene.
        _fadeinScale = _mask.transform.localScale.y;
        
        if (!base.Init())
        {
            return false;
        }

        return true;
    }
    
    public override void Show(bool isAnim)
    {
        // The base always shows without animation; this class runs its own opening tween.
        base.Show(false);
        
        //isAnim表示
        var fadeinMaskY = _fadeinScale * _maskSizeRate; //レイヤーサイズ
        var hideMaskY = 0f;//レイヤーサイズ
        var fadeinScaleY = _fadeinScale;
        var fadeinTopPosY = 0f;
        // Example: a scale of 2 gives fadeinMaskY 200 and showGap 107, so the bars end at y 107
        // and y -107.
        var showGap = fadeinMaskY * 0.5f + 7f;
        var showTopY = showGap;
        var fadeinBottomPosY = 0f;
        var showBottomY = -showGap;

        if (isAnim)
        {
            _mask.transform.ScaleY(hideMaskY);
            _frameTopTf.transform.localPosition = new Vector2(-360, fadeinTopPosY);
            _frameBottomTf.transform.localPosition = new Vector2(360, fadeinBottomPosY);
            
            var seq = DOTween.Sequence();
            seq.Append(_frameTopTf.transform.DOLocalMoveX(0f, 0.2f));
            seq.Join(_frameBottomTf.transform.DOLocalMoveX(0f, 0.2f));
            seq.Append(_frameTopTf.transform.DOLocalMoveY(showTopY, 0.5f));
            seq.Join(_frameBottomTf.transform.DOLocalMoveY(showBottomY, 0.5f));
            seq.OnUpdate(() =>
            {
                // Subtracts the 7-unit bar offsets from the gap. With bars at 107 and -107, the
                // result is 200 × 0.01 = 2, the recorded open scale. While both bars sit at y 0,
                // it clamps to 0.
                var scale = Mathf.Max(((_frameTopTf.localPosition.y - 7f) - (_frameBottomTf.localPosition.y + 7f)), 0f) * 0.01f;
                _mask.transform.ScaleY(scale);
            });
        }
        else
        {
            _mask.transform.ScaleY(fadeinScaleY);
            _frameTopTf.transform.LocalPositionY(showTopY);
            _frameBottomTf.transform.LocalPositionY(showBottomY);
        }
    }
    
    public override void Hide(bool isAnim)
    {
        //hide表示
        var fadeinMaskY = 0f;//レイヤーサイズ
        var hideMaskY = _fadeinScale;
        var hideScaleY = 0f;
        var showGap = fadeinMaskY * 0.5f + 7f;
        var showTopY = 0f;
        var showBottomY = 0f;
        var hideBottomY = -showGap;

        if (isAnim)
        {
            // The mask starts fully open; the update below shrinks it to 0 as the bars meet at y
            // 0.
            _mask.transform.ScaleY(hideMaskY);
            
            //isAnim休む
            var seq = DOTween.Sequence();
            seq.Append(_frameTopTf.transform.DOLocalMoveY(showTopY, 0.25f));
            seq.Join(_frameBottomTf.transform.DOLocalMoveY(showBottomY, 0.25f));
            seq.OnUpdate(() =>
            {
                var scale = Mathf.Abs(_frameTopTf.localPosition.y - _frameBottomTf.localPosition.y) * 0.01f;
                _mask.transform.ScaleY(scale);
            });
            seq.Append(_frameTopTf.transform.DOLocalMoveX(-360f, 0.1f));
            seq.Join(_frameBottomTf.transform.DOLocalMoveX(360f, 0.1f));
            // The base hide runs without animation only after the bars have slid out, so the
            // dialog stays visible for the whole close animation.
            seq.OnComplete(() =>//継承先と同じ
            {
                base.Hide(false);
            });
        }
        else
        {
            _mask.transform.ScaleY(hideScaleY);
            _frameTopTf.transform.LocalPositionY(showTopY);
            _frameBottomTf.transform.LocalPositionY(showBottomY);
            
            base.Hide(isAnim);
        }
    }
}
