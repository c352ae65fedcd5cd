/*
 * Extends the gauge with a second sub-meter that pulses its alpha forever. The sub-meter sits at
 * the right end of the main meter, and its width follows the current damage rate.
 */
using DG.Tweening;
using UnityEngine;

public class GameResearchGauge : GameGauge
{
    //=========================================================================
    // SerializeField
    //=========================================================================
    [SerializeField] protected SpriteRenderer _meterSubRdr;

    //=========================================================================
    // 変数(protectd)
    //=========================================================================
    protected DamageRate _rate = DamageRate.SINGLE;

    //=========================================================================
    // 継承関数 public override
    //=========================================================================
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // メーター2つ目はアニメーションさせる
        if (_meterSubRdr != null)
        {
            // The alpha pulses between 0.25 and 0.7 in a 2s cycle, but only if the sub-meter is
            // assigned.
            _meterSubRdr.Alpha(0.25f);

            Sequence seq = DOTween.Sequence();
            seq.Append(_meterSubRdr.DOFade(0.7f, 1f).SetEase(Ease.Linear));
            seq.Append(_meterSubRdr.DOFade(0.25f, 1f).SetEase(Ease.Linear));
            seq.SetLoops(-1);
        }

        return true;
    }

    //=========================================================================
    // public 関数
    //=========================================================================
    public void UpdateDamageRate(DamageRate rate)
    {
        _rate = rate;

        // 実質の実数値をここで書く
        float pixel = (66f / ValueMax) * (int) _rate;
        _meterSubRdr.size = new Vector2(pixel, 10f);
    }

    //=========================================================================
    // プロテクト 関数
    //=========================================================================
    protected override void UpdateMeter(int showVal)
    {
        base.UpdateMeter(showVal);

        // Meter の右先端、Sub を表示
        _meterSubRdr.transform.LocalPositionX(_meterRdr.transform.localPosition.x + _meterRdr.size.x);

        // This holds when the main meter is narrower than the sub-meter: a main meter 3 wide and a
        // sub-meter 4 wide take this branch.
        if (_meterSubRdr.transform.localPosition.x - _meterSubRdr.size.x < _meterRdr.transform.localPosition.x)
        {
            // Sub は非表示（Meter と重ねて）
            _meterSubRdr.size = _meterRdr.size;
        }
        else
        {
            // Recomputes the rate width, since an earlier call may have shrunk the sub-meter to
            // the main meter's size.
            float pixel = (66f / ValueMax) * (int) _rate;
            _meterSubRdr.size = new Vector2(pixel, 10f);
        }
    }
}
