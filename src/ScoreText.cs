/*
 * Shows a numeric score as world text, formatted with FormatString, and can count up or down to a
 * new value over half a second. A new call kills any running count first.
 */
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
public class ScoreText : WorldText
{
    protected float _value;
    public float Value { get { return _value; } }

    /// <summary>
    /// The default format rounds to a whole number, so 12.6 shows as 13.
    /// </summary>
    public string FormatString = "{0:0}";

    protected Tween _tw;    // DOTweenの破棄用

    // メソッド　Method

    public override bool Init()
    {
        _type = TextType.SCORE;
        if (!base.Init())
        {
            return false;
        }
        return true;
    }
    public override void Refresh()
    {
        _type = TextType.SCORE;
        base.Refresh();
    }
    protected override float GetMargin(int length, int idx)
    {
        return Margin;
    }
    public void UpdateView(float value, bool isAnim = true)
    {
        if (_tw != null)
        {
            _tw.Kill();
            _tw = null;
        }
        if (isAnim)
        {
            // Each tween step stores the interim value, so a later call starts counting from the
            // number on screen.
            _tw = DOVirtual.Float(_value, value, 0.5f, (val) =>
            {
                _value = val;
                UpdateView(GetFormattedString(_value));
            });
        }
        else
        {
            _value = value;
            UpdateView(GetFormattedString(_value));
        }
    }

    protected string GetFormattedString<T>(T value)
    {
        return string.Format(FormatString, value);
    }
}
