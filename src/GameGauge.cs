/*
 * Draws a horizontal meter and an optional number for an int Value against ValueMax, either at
 * once or by tweening the shown value; every redraw also fires OnUpdate.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class GameGauge : ObjectBase
{
    /// <summary>
    /// Full meter width; the meter sprite's width is this times the fill rate.
    /// </summary>
    protected const float METER_W = 66f;

    [SerializeField] protected SpriteRenderer _meterRdr;
    [SerializeField] protected SpriteRenderer _bgRdr;
    [Space(5f)]
    [SerializeField] protected ScoreText _score;

    public Action<GameGauge> OnUpdate;

    [SerializeField] protected string FormatString = "{0}";

    private int _value;
    public int ValueMax;
    protected Tween _tw;

    //--------------------------------------
    // プロパティ
    //--------------------------------------
    public SpriteRenderer MeterRdr { get { return _meterRdr; } }
    public SpriteRenderer BgRdr { get { return _bgRdr; } }
    public ScoreText Text { get { return _score; } }
    public int Value { get { return _value; } }

    /// <summary>
    /// 破棄
    /// </summary>
    protected void OnDestroy()
    {
        ClearTw();
    }

    /// <summary>
    /// 演出情報を破棄
    /// </summary>
    protected void ClearTw()
    {
        // Kill(false) stops the tween without completing it, so a replaced animation's onComplete
        // never runs.
        if(_tw != null) {
            _tw.Kill(false);
            _tw = null;
        }
    }

	/// <summary>
	/// 値を反映
	/// </summary>
	/// <param name="value"></param>
	/// <param name="isAnim"></param>
	/// <param name="onComplete"></param>
	public void UpdateValue(int value, bool isAnim = false, Action onComplete = null)
    {
        ClearTw();
        
        if(isAnim) {
            // Tweens from the stored _value to the new one over 0.8 seconds, redrawing with the
            // rounded value each step. _value takes the target at once, so Value already reports
            // it and a later call starts from there, not from the value on screen.
            _tw = DOVirtual.Float(_value, value, 0.8f, (val) => {
                UpdateMeter(Mathf.RoundToInt(val));
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                if(onComplete != null) onComplete();
            });
            _value = value;
            SoundManager.Instance.PlaySound(SoundType.StatusGauge, false);
        } else {
            _value = value;
            UpdateMeter(Mathf.RoundToInt(_value));
            if(onComplete != null) onComplete();
        }
    }

    /// <summary>
    /// メーターに反映する
    /// </summary>
    /// <param name="showVal"></param>
    protected virtual void UpdateMeter(int showVal)
    {
        // A ValueMax of 0 draws a full meter. Otherwise, e.g., 50 of 200 gives 0.25 and a width of
        // 16.5, and values above ValueMax are clamped to full.
        float rate = Mathf.Clamp01((ValueMax != 0) ? (float)showVal / (float)ValueMax : 1f);
        Vector2 dt = _meterRdr.size;
        dt.x = METER_W * rate;
        _meterRdr.size = dt;

        if(_score != null) {
            _score.Text = string.Format(FormatString, showVal);
        }

        if(OnUpdate != null) {
            OnUpdate(this);
        }
    }
}
