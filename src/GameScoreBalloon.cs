using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// "+N" balloon: pops up over a value and counts it from one number to another, reporting each
/// step through OnUpdate.
/// </summary>
public class GameScoreBalloon : ObjectBase
{
    [SerializeField] protected ScoreText _addTxt;

    /// <summary>
    /// Each counted value, from the start to the end value.
    /// </summary>
    public Action<int> OnUpdate;

    protected Sequence _seq;

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_seq);
    }

    /// <summary>
    /// Shows "+(to - from)", counts from to to over 0.5 s after a 0.3 s pop, then hides after 0.5 s
    /// and calls onComplete.
    /// </summary>
    public void RunShow(int from, int to, Action onComplete)
    {
        DOTweenEx.Clear(_seq);

        Show(false);
        if (_addTxt != null) { _addTxt.Text = string.Format("+{0}", to - from); }

        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutQuart));
        seq.Append(DOVirtual.Float(from, to, 0.5f, (value) =>
        {
            if (OnUpdate != null) { OnUpdate(Mathf.RoundToInt(value)); }
        }).SetEase(Ease.Linear));
        seq.AppendInterval(0.5f);
        seq.OnComplete(() =>
        {
            _seq = null;
            Hide(true);
            if (onComplete != null) { onComplete(); }
        });
        _seq = seq;
    }
}
