/*
 * A hint marker that, when shown, bobs its renderer in an endless DOTween sequence and stops that
 * sequence when hidden. _tw holds the running sequence, and both Show and Hide kill the previous
 * one first, which keeps repeated Show calls from stacking loops.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// チュートリアル用のポイント
/// </summary>
public class GameTutorialPoint : ObjectBase
{
    #region protected
    protected Tween _tw = null;
    #endregion


    #region Serialize
    [SerializeField] protected ObjectRenderer _pointRdr = null;
    #endregion


    #region MonoBehaviour
    /// <summary>
    /// 初期化
    /// </summary>
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }
        return true;
    }
    #endregion


    #region Main
    /// <summary>
    /// 開始時のTweenクリア
    /// </summary>
    protected void ClearTw()
    {
        // Null check lets Show and Hide run when nothing is playing; Kill stops the looping
        // sequence, which would otherwise never end.
        if (_tw != null)
        {
            _tw.Kill();
            _tw = null;
        }
    }

    /// <summary>
    /// 表示する
    /// </summary>
    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        this.ClearTw();

        var smallScale = new Vector3(1, 1, 1);
        var largeScale = new Vector3(1.2f, 1.2f, 1f);

        // Reset to y 0 at scale 1.2 so each Show starts from the same pose, even if Hide stopped
        // mid-bob.
        _pointRdr.transform.LocalPositionY(0);
        _pointRdr.transform.localScale = largeScale;

        // Three bobs, each moving down to y -8 while shrinking to scale 1 in 0.3 seconds and then
        // back while regrowing, take 1.8 seconds. With the one-second pause, a loop lasts 2.8
        // seconds.
        var seq = DOTween.Sequence();

        // 上に伸びる
        seq.Append(_pointRdr.transform.DOLocalMoveY(-8, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(smallScale, 0.3f).SetEase(Ease.Linear));
        // 元の大きさに戻る
        seq.Append(_pointRdr.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(largeScale, 0.3f).SetEase(Ease.Linear));

        // 上に伸びる
        seq.Append(_pointRdr.transform.DOLocalMoveY(-8, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(smallScale, 0.3f).SetEase(Ease.Linear));
        // 元の大きさに戻る
        seq.Append(_pointRdr.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(largeScale, 0.3f).SetEase(Ease.Linear));

        // 上に伸びる
        seq.Append(_pointRdr.transform.DOLocalMoveY(-8, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(smallScale, 0.3f).SetEase(Ease.Linear));
        // 元の大きさに戻る
        seq.Append(_pointRdr.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.Linear));
        seq.Join(_pointRdr.transform.DOScale(largeScale, 0.3f).SetEase(Ease.Linear));

        seq.AppendInterval(1f);
        // -1 loops forever, until ClearTw kills it.
        seq.SetLoops(-1);

        _tw = seq;
    }
    /// <summary>
    /// 非表示にする
    /// </summary>
    public override void Hide(bool isAnim)
    {
        // Killed before base.Hide, leaving the renderer wherever the bob stopped; the next Show
        // resets it.
        this.ClearTw();
        
        base.Hide(isAnim);
    }
    #endregion // Main
}
