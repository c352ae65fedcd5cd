using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Sprite button in the world. A tap arrives through the pointer handlers: OnPointerDown shows the
/// down sprite and raises OnWillClick, OnPointerUp shows the up sprite again, and OnPointerClick
/// raises OnClick with the button, then plays the sound that SoundStatus names.
/// </summary>
public class WorldButton : ObjectBase, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Click event bound in the scene or prefab; a handler takes the button or nothing.
    /// </summary>
    [Serializable]
    public class ClickEvent : UnityEvent<WorldButton> { }

    /// <summary>
    /// Tint of the button sprites while BtnEnable is false.
    /// </summary>
    protected static readonly Color CLR_DISABLE = new Color(0.6f, 0.6f, 0.6f);

    [SerializeField] protected ObjectRenderer _up;
    [SerializeField] protected ObjectRenderer _down;
    [Space(5)]
    [SerializeField] protected ObjectRenderer _newRdr;
    [SerializeField] protected ObjectRenderer _updateRdr;

    public ClickEvent OnClick = new ClickEvent();
    /// <summary>
    /// Raised when a press starts, before the click.
    /// </summary>
    public Action<WorldButton> OnWillClick;

    protected ButtonStatus _status = ButtonStatus.UP;
    protected Vector3 _basePos = Vector3.zero;
    protected List<Tween> _sizeTwList = new List<Tween>();

    protected bool _btnEnable = true;
    protected bool _btnControllable = true;
    protected float _alpha = 1f;
    protected bool _isPress = false;
    protected InformationType _infoType = InformationType.NONE;

    /// <summary>
    /// The button being pressed now; Unity's null check also drops a destroyed one.
    /// </summary>
    protected static WorldButton _tappingBtn = null;

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    /// <summary>
    /// True while any world button is held down.
    /// </summary>
    public static bool IsTapping { get { return _tappingBtn != null; } }

    /// <summary>
    /// Looks usable (false tints it grey); taps still arrive, so handlers check it themselves. It
    /// also resets the sound to CLICK or BEEP.
    /// </summary>
    public bool BtnEnable
    {
        get { return _btnEnable; }
        set
        {
            _btnEnable = value;
            SoundStatus = _btnEnable ? ButtonSoundStatus.CLICK : ButtonSoundStatus.BEEP;
            UpdateColor();
        }
    }

    /// <summary>
    /// Accepts taps; false ends a press in progress.
    /// </summary>
    public bool BtnControllable
    {
        get { return _btnControllable; }
        set
        {
            _btnControllable = value;
            if (!_btnControllable) { Release(); }
        }
    }

    /// <summary>
    /// Sound of the next click; a handler may set BEEP to refuse the tap audibly.
    /// </summary>
    public ButtonSoundStatus SoundStatus { get; set; }

    /// <summary>
    /// Alpha of every sprite of the button.
    /// </summary>
    public float Alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = value;
            SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < rdrArr.Length; i++)
            {
                rdrArr[i].Alpha(_alpha);
            }
            UpdateColor();
        }
    }

    //--------------------------------------------------
    // Init
    //--------------------------------------------------

    public override bool Init()
    {
        if (!base.Init()) { return false; }

        _basePos = transform.localPosition;
        // States set before Init (BtnEnable, UpdateInfo) are drawn now.
        UpdateStatus(ButtonStatus.UP);
        UpdateInfo(_infoType);

        return true;
    }

    protected virtual void OnDisable()
    {
        // A button hidden while held must not leave IsTapping set.
        Release();
    }

    //--------------------------------------------------
    // Visible
    //--------------------------------------------------

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);
        UpdateStatus(ButtonStatus.UP);

        if (isAnim) { AnimShow(); }
    }

    public override void Hide(bool isAnim)
    {
        DOTweenEx.Clear(_sizeTwList, true);
        Release();
        base.Hide(isAnim);
    }

    /// <summary>
    /// Pops the button from 0.8 to its scale in 0.15 s.
    /// </summary>
    protected virtual void AnimShow()
    {
        // Completing the old tweens first puts the scale back to its end value before it is read.
        DOTweenEx.Clear(_sizeTwList, true);

        Vector3 scale = transform.localScale;
        transform.localScale = scale * 0.8f;
        _sizeTwList.Add(transform.DOScale(scale, 0.15f).SetEase(Ease.OutQuart));
    }

    /// <summary>
    /// Resizes the up and down sprites (drawn sliced or tiled).
    /// </summary>
    protected void SetSize(Vector2 size)
    {
        if (_up != null) { _up.Renderer.size = size; }
        if (_down != null) { _down.Renderer.size = size; }
    }

    /// <summary>
    /// Shows the up or the down sprite.
    /// </summary>
    protected virtual void UpdateStatus(ButtonStatus status)
    {
        _status = status;

        // Without a down sprite the up sprite stays while pressed.
        if (_up != null)
        {
            if (_status == ButtonStatus.UP || _down == null) { _up.Show(false); }
            else { _up.Hide(false); }
        }
        if (_down != null)
        {
            if (_status == ButtonStatus.DOWN) { _down.Show(false); }
            else { _down.Hide(false); }
        }

        UpdateColor();
    }

    /// <summary>
    /// Tint of the button sprites: white, or grey while BtnEnable is false.
    /// </summary>
    protected virtual Color GetColor()
    {
        return _btnEnable ? Color.white : CLR_DISABLE;
    }

    protected void UpdateColor()
    {
        Color clr = GetColor();
        clr.a = _alpha;
        if (_up != null) { _up.Renderer.color = clr; }
        if (_down != null) { _down.Renderer.color = clr; }
    }

    /// <summary>
    /// Shows the NEW or UPDATE badge; NONE hides both.
    /// </summary>
    public void UpdateInfo(InformationType type)
    {
        _infoType = type;

        if (_newRdr != null)
        {
            if (_infoType == InformationType.NEW) { _newRdr.Show(false); }
            else { _newRdr.Hide(false); }
        }
        if (_updateRdr != null)
        {
            if (_infoType == InformationType.UPDATE) { _updateRdr.Show(false); }
            else { _updateRdr.Hide(false); }
        }
    }

    //--------------------------------------------------
    // Tap
    //--------------------------------------------------

    protected void Release()
    {
        if (!_isPress) { return; }

        _isPress = false;
        if (_tappingBtn == this) { _tappingBtn = null; }
        UpdateStatus(ButtonStatus.UP);
    }

    /// <summary>
    /// Start of a press (eventData is not read).
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_btnControllable) { return; }

        _isPress = true;
        _tappingBtn = this;
        UpdateStatus(ButtonStatus.DOWN);

        if (OnWillClick != null) { OnWillClick(this); }
    }

    /// <summary>
    /// End of a press (eventData is not read).
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        Release();
    }

    /// <summary>
    /// The click: raises OnClick, then plays the click or beep sound; the sound is reset from
    /// BtnEnable afterwards (eventData is not read).
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_btnControllable) { return; }

        OnClick.Invoke(this);

        if (SoundStatus == ButtonSoundStatus.CLICK)
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundType.Select);
        }
        SoundStatus = _btnEnable ? ButtonSoundStatus.CLICK : ButtonSoundStatus.BEEP;
    }
}
