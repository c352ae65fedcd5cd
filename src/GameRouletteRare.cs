using UnityEngine;
using DG.Tweening;

/// <summary>
/// Rare marker that drops onto a roulette slice.
/// </summary>
public class GameRouletteRare : ObjectBase
{
    protected Tween _tw;

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_tw);
    }

    /// <summary>
    /// Animated, it pops from 1.5x to its size in 0.2 s.
    /// </summary>
    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        DOTweenEx.Clear(_tw);
        _tw = null;
        if (isAnim)
        {
            transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            _tw = transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutQuart);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public override void Hide(bool isAnim)
    {
        DOTweenEx.Clear(_tw);
        _tw = null;
        base.Hide(isAnim);
    }
}
