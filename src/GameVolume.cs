using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Volume slider: a bar _width long centred on this object. Pressing or dragging on it sets Rate
/// (0 at the left end, 1 at the right) and raises OnUpdate.
/// </summary>
public class GameVolume : ObjectBase, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] protected Transform _knobTf;
    [SerializeField] protected SpriteRenderer _meterRdr;
    [SerializeField] protected float _width = 100f;

    public Action<GameVolume> OnUpdate;

    protected float _rate;
    protected bool _isDrag;

    /// <summary>
    /// 0 to 1; setting it only redraws, it does not raise OnUpdate.
    /// </summary>
    public float Rate
    {
        get { return _rate; }
        set
        {
            _rate = Mathf.Clamp01(value);
            UpdateView();
        }
    }

    protected void Update()
    {
        if (!_isDrag) { return; }
        UpdateRateByScreen(Input.mousePosition);
    }

    protected void OnDisable()
    {
        _isDrag = false;
    }

    protected void UpdateView()
    {
        float left = -_width * 0.5f;
        if (_knobTf != null) { _knobTf.LocalPositionX(left + _width * _rate); }
        if (_meterRdr != null)
        {
            Vector2 size = _meterRdr.size;
            size.x = _width * _rate;
            _meterRdr.size = size;
        }
    }

    /// <summary>
    /// Sets Rate from the pointer's screen position; OnUpdate is raised only for a change.
    /// </summary>
    protected void UpdateRateByScreen(Vector3 screenPos)
    {
        Camera cam = Camera.main;
        if (cam == null || _width <= 0f) { return; }

        // _width is in the bar's own units, as the knob's position is.
        Vector3 localPos = transform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        float rate = Mathf.Clamp01((localPos.x + _width * 0.5f) / _width);
        if (Mathf.Approximately(rate, _rate)) { return; }

        Rate = rate;
        if (OnUpdate != null) { OnUpdate(this); }
    }

    /// <summary>
    /// Press on the bar: the value jumps there and follows the pointer until release.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        _isDrag = true;
        UpdateRateByScreen(eventData != null ? (Vector3)eventData.position : Input.mousePosition);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isDrag = false;
    }
}
