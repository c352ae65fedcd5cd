using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// On/off switch: a tap flips it; OnUpdate reports every new value.
/// </summary>
public class GameSwitch : ObjectBase, IPointerClickHandler
{
    [SerializeField] protected Transform _knobTf;
    [SerializeField] protected ObjectRenderer _onRdr;
    [SerializeField] protected ObjectRenderer _offRdr;
    /// <summary>
    /// Knob x when on; off is the negative.
    /// </summary>
    [SerializeField] protected float _knobPosX = 10f;

    public Action<GameSwitch> OnUpdate;

    protected bool _value;
    protected Tween _tw;

    public bool Value { get { return _value; } }

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_tw);
    }

    /// <summary>
    /// Sets the value, redraws and raises OnUpdate.
    /// </summary>
    public void UpdateValue(bool value, bool isAnim)
    {
        _value = value;
        UpdateView(isAnim);

        if (OnUpdate != null) { OnUpdate(this); }
    }

    protected void UpdateView(bool isAnim)
    {
        DOTweenEx.Clear(_tw);
        _tw = null;

        float x = _value ? _knobPosX : -_knobPosX;
        if (_knobTf != null)
        {
            if (isAnim) { _tw = _knobTf.DOLocalMoveX(x, 0.1f).SetEase(Ease.Linear); }
            else { _knobTf.LocalPositionX(x); }
        }
        if (_onRdr != null)
        {
            if (_value) { _onRdr.Show(false); } else { _onRdr.Hide(false); }
        }
        if (_offRdr != null)
        {
            if (_value) { _offRdr.Hide(false); } else { _offRdr.Show(false); }
        }
    }

    /// <summary>
    /// Tap: flips the value.
    /// </summary>
    public void OnTap()
    {
        UpdateValue(!_value, true);
        Singleton<SoundManager>.Instance.PlaySound(SoundType.Select);
    }

    /// <summary>
    /// A tap on the switch (eventData is not read).
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        OnTap();
    }
}
