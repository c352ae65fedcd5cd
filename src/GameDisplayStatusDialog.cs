/*
 * Shows the status panel for one museum display: the owned fossil's completion gauge and name,
 * plus buttons to dig, sell or swap the fossil. Show(DisplayData, bool) makes the display the
 * museum's selection, works out completion flags, resets every panel and, after 0.6 s, slides in
 * one of three standard button bars. Starting selection swaps that bar for the select UI; closing
 * it, by OK or by Hide, goes through OnSelectEnd back to the bar. UpdateView refreshes buttons and
 * info and catches a newly completed fossil, reserving its id so Hide or OnDig can open the map's
 * release view.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class GameDisplayStatusDialog : GameHorizonDialog
{
    [Space(10)]
    [SerializeField]
    protected SpriteAtlas _uiAtlas;

    [Space(10)]
    [SerializeField]
    protected GameDisplay _display;

    [Space(10)]
    [SerializeField]
    protected ObjectBase _standard1UIContents;
    [SerializeField]
    protected ObjectBase _standard2UIContents;
    [Space(5)]
    [SerializeField]
    protected ObjectBase _standard3UIContents;
    [SerializeField]
    protected WorldButton _sellBtn;

    [Space(10)]
    [SerializeField]
    protected GameSelectControl _selectCtl;
    [SerializeField]
    protected ObjectBase _selectUIContents;
    [SerializeField]
    protected ObjectRenderer _selectBg;
    [SerializeField]
    protected WorldButton _selectOkBtn;
    [SerializeField]
    protected WorldButton _nextBtn;
    [SerializeField]
    protected WorldButton _prevBtn;
    /// <summary>
    /// True while the select UI is open; Hide uses it to close the selection instead of the dialog.
    /// </summary>
    protected bool _selectVisible;
    [SerializeField]
    protected WorldButton _selectStartBtn;
    [SerializeField]
    protected Transform _selectPrevGrp;
    [SerializeField]
    protected Transform _selectNextGrp;

    [Space(10)]
    [SerializeField]
    protected ObjectBase _infoContents;
    [SerializeField]
    protected GameGauge _gauge;
    [SerializeField]
    public ScoreText _gaugeSubTxt;

    [SerializeField]
    protected ObjectRenderer _standIconRdr;
    [SerializeField]
    protected Transform _nameGroupTf;
    [SerializeField]
    protected GameGroupText _groupTxt;
    [SerializeField]
    protected WorldText _nameTxt;
    [SerializeField]
    protected WorldText _name2Txt;

    [SerializeField]
    protected GameObject _compObj;

    [SerializeField]
    protected List<SpriteRenderer> _digBtnSprList;

    [Space(10)]
    [SerializeField]
    protected Transform _partContainer;

    private DisplayData _dt;

    /// <summary>
    /// Set by Show and cleared by Hide, so only the first Hide after Show clears the museum
    /// selection and refreshes the other dialogs.
    /// </summary>
    protected bool _isControl;
    /// <summary>
    /// Whether the displayed fossil and its collection were already complete, so the completion
    /// animation runs once per newly completed fossil.
    /// </summary>
    protected bool _isComp;
    protected bool _isCllComp;

    /// <summary>
    /// Set by OnSelectOk before Hide so OnSelectEnd knows a new fossil was chosen.
    /// </summary>
    protected bool _isSelectOk;

    /// <summary>
    /// Id of a fossil that completed while its collection was not yet complete; zero means none is
    /// pending.
    /// </summary>
    protected int _reservedCompFossilId = 0;

    protected Tween _infoTw;
    protected Tween _standardUITw;
    protected Tween _selectUITw;

    protected bool _isMove = false;

    public GameDisplay Display { get { return _display; } }
    public Transform PartContainer { get { return _partContainer; } }
    public bool IsComplete { get { return _isComp; } }

    public override bool Init()
    {
        if (!base.Init()) { return false; }
        _gauge.OnUpdate += OnGaugeUpdate;

        // OrderEnable is switched off on every IMuseumOrder under the display, and the select UI
        // and completion object start hidden.
        var orderList = _display.GetComponentsInChildren<IMuseumOrder>();
        for (int i = 0; i < orderList.Length; i++)
        {
            orderList[i].OrderEnable = false;
        }
        HideSelectUI(false, false);
        _compObj.SetActive(false);

        return true;
    }

    protected void OnDestroy()
    {
        _gauge.OnUpdate -= OnGaugeUpdate;

        _standIconRdr.Renderer.DestroySprite();
        for (int i = 0; i < _digBtnSprList.Count; i++)
        {
            var rdr = _digBtnSprList[i];
            rdr.DestroySprite();
        }
    }

    /// <summary>
    /// Only logs an exception directing callers to Show(DisplayData, bool); the dialog is not
    /// shown.
    /// </summary>
    public override void Show(bool isAnim)
    {
        Debug.LogException(new System.Exception("GameUIStatusDialog: Show (DisplayData dt, bool isAnim)を利用してください。"));
    }

    public void Show(DisplayData dt, bool isAnim)
    {
        base.Show(isAnim);

        _reservedCompFossilId = 0;
        _isControl = true;
        _isCllComp = false;
        _dt = dt;

        DataManager dm = DataManager.Instance;
        dm.Museum.Current.Display.Selected = _dt;

        // A fossil that is already complete when shown does not replay the completion animation.
        if (_dt != null && _dt.Own != null && _dt.Own.Target.IsComplete) { _isComp = true; }
        else { _isComp = false; }

        if (_dt != null && _dt.Own != null)
        {
            CollectionData collection = dm.Collection.GetById(_dt.Own.Target.Id);
            if (collection != null && collection.Target.IsComplete) { _isCllComp = true; }
            else { _isCllComp = false; }
        }

        _compObj.SetActive(false);
        _standard1UIContents.Hide(false);
        _standard2UIContents.Hide(false);
        _standard3UIContents.Hide(false);
        HideSelectUI(false, false);
        Display.Init(dt.Id);
        // The gauge starts at zero so UpdateView's delayed UpdateInfo animates it up to the
        // current percent.
        InitInfoGauge();

        FadeoutInfo(false);
        UpdateView(isAnim);
        // The third argument makes the delay ignore Time.timeScale, so the bar slides in after 0.6
        // s of real time.
        DOVirtual.DelayedCall(0.6f, () =>
        {
            ShowStandardUI(true);
        }, true);

        GameReference.Instance.Tutorial.ShowTutorial(4);
    }

    public override void Hide(bool isAnim)
    {
        // With the select UI open, Hide only ends the selection, applying it if OK was pressed,
        // and leaves the dialog and _isControl as they are.
        if (_selectVisible)
        {
            OnSelectEnd(_isSelectOk, isAnim);
            return;
        }

        if (_isControl)
        {
            DataManager.Instance.Museum.Current.Display.Selected = null;
            GameReference.Instance.Museum.Current.UpdateView(isAnim);
            GameReference.Instance.SelectDialog.UpdateMenuContents(true);

            if (isAnim)
            {
                // When animated, the select dialog refresh and base Hide wait until the bar has
                // slid back up.
                HideStandardUI(true, () =>
                {
                    GameReference.Instance.SelectDialog.UpdateView();
                    base.Hide(isAnim);
                });
            }
            else
            {
                GameReference.Instance.SelectDialog.UpdateView();
                base.Hide(isAnim);
            }

            // A completion reserved by UpdateView opens the map dialog's release view for that
            // fossil, and the reservation is then cleared.
            if (0 < _reservedCompFossilId)
            {
                GameReference.Instance.MapDialog.ShowReleaseByFossilId(
                    _dt.StandType,
                    _reservedCompFossilId,
                    isAnim,
                    false,
                    false,
                    false,
                    null
                );
                _reservedCompFossilId = 0;
            }
        }
        else
        {
            base.Hide(isAnim);
        }

        _isControl = false;
    }

    public void UpdateDisplay()
    {
        Display.UpdateView(true);
    }

    protected void ShowStandardUI(bool isAnim)
    {
        var dm = DataManager.Instance;

        _standardUITw.Clear();
        // The bar variant follows museum progress: floor index 2 released picks the third,
        // otherwise display 102 released picks the second, else the first.
        ObjectBase standardUIContents = null;
        if (dm.Museum.Current.GetFloor(2).IsRelease) { standardUIContents = _standard3UIContents; }
        else if (dm.Museum.Current.GetDisplay(102).IsRelease) { standardUIContents = _standard2UIContents; }
        else { standardUIContents = _standard1UIContents; }

        if (isAnim)
        {
            standardUIContents.Show(false);
            standardUIContents.transform.LocalPositionY(-77);
            // Starts at y -77 and slides down 50 units to -127 over 0.2 s; the non-animated path
            // jumps straight to -127.
            _standardUITw = standardUIContents.transform.DOLocalMoveY(-77 - 50, 0.2f);
        }
        else
        {
            standardUIContents.Show(false);
            standardUIContents.transform.LocalPositionY(-77 - 50);
        }
    }

    protected void HideStandardUI(bool isAnim, System.Action onComplete = null)
    {
        var dm = DataManager.Instance;

        _standardUITw.Clear();
        // Same variant choice as ShowStandardUI, so the bar hidden is the one shown as long as
        // progress has not changed in between.
        ObjectBase standardUIContents = null;
        if (dm.Museum.Current.GetFloor(2).IsRelease) { standardUIContents = _standard3UIContents; }
        else if (dm.Museum.Current.GetDisplay(102).IsRelease) { standardUIContents = _standard2UIContents; }
        else { standardUIContents = _standard1UIContents; }

        if (isAnim)
        {
            // Slides back up to -77 and hides the bar when done; onComplete is called only on this
            // animated path.
            _standardUITw = standardUIContents.transform.DOLocalMoveY(-77, 0.2f)
                .OnComplete(() =>
                {
                    standardUIContents.Hide(false);
                    if (onComplete != null) { onComplete(); }
                });
        }
        else
        {
            standardUIContents.Hide(false);
            standardUIContents.transform.LocalPositionY(-77);
        }
    }

    protected void ShowSelectUI(bool isAnim)
    {
        _selectUITw.Clear();

        FadeoutInfo(isAnim);
        _selectCtl.Show(_dt, isAnim);

        if (isAnim)
        {
            float time = 0.5f;

            _selectUIContents.Show(false);
            _selectUIContents.transform.LocalPositionY(-77);
            // Contents slide from -77 to -127 in 0.2 s while the previous and next groups move in
            // from ±60 to 0 and the background fades to 0.6 alpha over 0.5 s.
            _selectUITw = _selectUIContents.transform.DOLocalMoveY(-77 - 50, 0.2f);

            _selectPrevGrp.LocalPositionX(-60);
            _selectPrevGrp.DOLocalMoveX(0, time);

            _selectNextGrp.LocalPositionX(60);
            _selectNextGrp.DOLocalMoveX(0, time);

            _selectBg.Renderer.Alpha(0);
            _selectBg.Renderer.DOFade(0.6f, time);

        }
        else
        {
            _selectUIContents.Show(false);
            _selectUIContents.transform.LocalPositionY(-77 - 50);
        }

        _selectVisible = true;
    }

    protected void HideSelectUI(bool isSelect, bool isAnim, System.Action onComplete = null)
    {
        _selectUITw.Clear();
        _selectCtl.Hide(isSelect, isAnim);

        if (isAnim)
        {
            float time = 0.5f;

            _selectUITw = _selectUIContents.transform.DOLocalMoveY(-77, 0.2f)
                .OnComplete(() =>
                {
                    _selectUIContents.Hide(false);
                });

            _selectPrevGrp.DOLocalMoveX(-60, time);

            _selectNextGrp.DOLocalMoveX(60, time);

            // onComplete waits for the 0.5 s background fade, the longest tween here, not the 0.2
            // s slide.
            _selectBg.Renderer.DOFade(0, time)
                .OnComplete(() => { if (onComplete != null) { onComplete(); } });
        }
        else
        {
            _selectUIContents.Hide(false);
            _selectUIContents.transform.LocalPositionY(-77);
            if (onComplete != null) { onComplete(); }
        }
        _selectVisible = false;
    }

    protected void FadeinInfo(bool isAnim, System.Action onComplete)
    {
        _infoTw.Clear();
        // Local y is set to -76 minus the parent's local y, cancelling the parent's offset so the
        // panel sits at -76 one level up when the parent is unscaled.
        _infoContents.transform.LocalPositionY(-76 - _infoContents.transform.parent.localPosition.y);
        _infoContents.Show(false);

        if (isAnim)
        {
            if (!_infoContents.Visible) { _infoContents.transform.LocalPositionX(72); }
            // Slides to x -72 over 0.2 s and then runs onComplete, which UpdateInfo uses to start
            // the gauge.
            _infoTw = _infoContents.transform.DOLocalMoveX(-72, 0.2f)
                .OnComplete(() =>
                {
                    if (onComplete != null) { onComplete(); }
                });
        }
        else
        {
            _infoContents.transform.LocalPositionX(-72);
            if (onComplete != null) { onComplete(); }
        }
    }

    protected void FadeoutInfo(bool isAnim)
    {
        _infoTw.Clear();
        if (isAnim)
        {
            _infoTw = _infoContents.transform.DOLocalMoveX(72, 0.2f)
                .OnComplete(() =>
                {
                    _infoContents.Hide(false);
                });
        }
        else
        {
            _infoContents.transform.LocalPositionX(72);
            _infoContents.Hide(false);
        }
    }

    protected void UpdateInfo(bool isAnim)
    {
        // With nothing owned, or under 1 percent owned, the panel is slid out instead of filled.
        if (_dt == null || _dt.Own == null || _dt.Own.Target.OwnPercent.Value < 1)
        {
            FadeoutInfo(isAnim);
            return;
        }

        var per = GetOwnPercent();
        FadeinInfo(isAnim, () =>
        {
            UpdateInfoGauge(per, isAnim);
        });

        _standIconRdr.Renderer.DestroySprite();
        var standIconSprName = string.Format("game_status_stand{0}_icon", (int)_dt.StandType);
        _standIconRdr.Renderer.sprite = _uiAtlas.GetSprite(standIconSprName);

        var isF3 = DataManager.Instance.Museum.Current.GetFloor(2).IsRelease;
        // With floor index 2 released the room id is prefixed: room 3, serial 7 gives "3-7:";
        // otherwise just "7:".
        _nameTxt.Text = string.Format("{0}{1}:", isF3 ? _dt.RoomId + "-" : string.Empty, _dt.Serial);
        // _name2Txt is placed right after the measured width of _nameTxt, and the name group
        // starts 1.5 units past the icon sprite's right edge.
        _name2Txt.transform.LocalPositionX(_nameTxt.transform.localPosition.x + _nameTxt.Size.x);
        _name2Txt.UpdateText(_dt.Own.Target.NameRaw, _dt.Own.Target.NamePercent);
        _nameGroupTf.LocalPositionX(_standIconRdr.transform.localPosition.x + _standIconRdr.Renderer.sprite.rect.size.x + 1.5f);

        for (int i = 0; i < _name2Txt.PartList.Count; i++)
        {
            var part = _name2Txt.PartList[i];
            // Parts rendered as "?" get the secret color; every other part keeps the text color.
            if(part.Text != "?")
            {
                part.Renderer.color = _name2Txt.Color;
            }
            else
            {
                part.Renderer.color = Constants.CLR_NAME_SECRET;
            }
        }

        _groupTxt.UpdateView(_dt.Own.Target);
    }

    /// <summary>
    /// Returns OwnPercentRaw, or 0 when nothing is owned or OwnPercent.Value is under 1, the same
    /// condition UpdateInfo uses to hide the panel.
    /// </summary>
    public int GetOwnPercent()
    {
        if (_dt == null || _dt.Own == null || _dt.Own.Target.OwnPercent.Value < 1)
        {
            return 0;
        }

        return _dt.Own.Target.OwnPercentRaw;
    }

    public int GetOwnPercentSub()
    {
        if (_dt == null || _dt.Own == null || _dt.Own.Target.OwnPercent.Value < 1)
        {
            return 0;
        }

        // The gap between OwnPercent.Value and the raw percent, floored at 0: Value 80 with raw 65
        // gives 15, shown as "+15".
        return Mathf.Max(_dt.Own.Target.OwnPercent.Value - GetOwnPercent(), 0);
    }

    public void InitInfoGauge()
    {
        // The meter is emptied without animation but already tinted for the current percent, and
        // the sub text is blanked.
        UpdateInfoGauge(0, false);
        _gauge.MeterRdr.color = GetStatusColor(GetOwnPercent());
        _gauge.Text.Color = Color.white;

        _gaugeSubTxt.UpdateView(0, false);
        _gaugeSubTxt.Text = string.Empty;
        _gaugeSubTxt.Color = Color.white;
    }

    public void UpdateInfoGauge(int per, bool isAnim)
    {
        // Color and the "+n" sub text are set in the callback handed to UpdateValue; with
        // animation the meter color fades over 0.5 s.
        _gauge.UpdateValue(per, isAnim, () =>
        {
            if (isAnim)
            {
                _gauge.MeterRdr.DOColor(GetStatusColor(per), 0.5f);
            }
            else
            {
                _gauge.MeterRdr.color = GetStatusColor(per);
            }

            var percentSub = GetOwnPercentSub();
            if (0 < percentSub)
            {
                _gaugeSubTxt.FormatString = "+{0:0}";
                _gaugeSubTxt.UpdateView(percentSub, true);
            }
            else
            {
                _gaugeSubTxt.Text = string.Empty;
            }
        });
    }

    protected Color GetStatusColor(int per)
    {
        // 100 and up gives CLR_STATUS_2, 50 to 99 CLR_STATUS_1, anything lower CLR_STATUS_0; for
        // example 75 picks CLR_STATUS_1.
        if (100 <= per) { return Constants.CLR_STATUS_2; }
        if (50 <= per) { return Constants.CLR_STATUS_1; }
        return Constants.CLR_STATUS_0;
    }

    public void UpdateDigBtnView()
    {
        for (int i = 0; i < _digBtnSprList.Count; i++)
        {
            var rdr = _digBtnSprList[i];
            rdr.DestroySprite();

            // Labels match OnDig: the map label when no fossil is owned, the dig label otherwise.
            if (_dt.Own == null) { rdr.sprite = GameResource.Instance.UIAtlas.GetSprite("game_label_map"); }
            else { rdr.sprite = GameResource.Instance.UIAtlas.GetSprite("game_label_dig"); }
        }
    }

    public virtual void UpdateView(bool isAnim)
    {
        Display.UpdateView(isAnim);
        if (_dt.Own == null)
        {
            _sellBtn.BtnEnable = false;
        }
        else
        {
            // Selling needs an owned fossil on this display and more than one fossil in the
            // current museum.
            if (DataManager.Instance.Museum.Current.Fossil.List.Count <= 1) { _sellBtn.BtnEnable = false; }
            else { _sellBtn.BtnEnable = true; }
        }
        UpdateDigBtnView();

        bool isComp = false;
        // Completion counts only on an animated refresh of a fossil that was not complete before,
        // and the flags are set so it fires once; the id is reserved only if the collection was
        // not already complete.
        if (_dt != null && _dt.Own != null && _dt.Own.Target.IsComplete && isAnim && !_isComp)
        {
            if (!_isCllComp) { _reservedCompFossilId = _dt.Own.Target.Id; }
            _isComp = true;
            _isCllComp = true;
            isComp = true;
        }

        DOVirtual.DelayedCall(0.2f, () =>
         {
             UpdateInfo(isAnim);

             if (isComp)
             {
                 AnimComp();
             }
         });
    }

    public void AnimComp()
    {
        // The complete sound plays at once, the effect object and its sound after 0.8 s, and the
        // gauge re-animates to the current percent 5 s after that.
        DOVirtual.DelayedCall(0.8f, () =>
         {
             _compObj.SetActive(true);
             SoundManager.Instance.PlaySound(SoundType.FossilCompleteEff);

             DOVirtual.DelayedCall(5, () =>
              {
                  UpdateInfoGauge(GetOwnPercent(), true);
              });
         });
        SoundManager.Instance.PlaySound(SoundType.FossilComplete);
    }

    public void OnDig()
    {
        var gameRef = GameReference.Instance;

        gameRef.Tutorial.UpdateTutorial(4, null);
        // An owned fossil opens the dig dialog; otherwise a reserved completion opens the map's
        // release view once, and failing both the plain map dialog opens.
        if (_dt.Own != null) { gameRef.DigDialog.Show(_dt, true); }
        else if (0 < _reservedCompFossilId)
        {
            gameRef.MapDialog.ShowRelease(_dt, _reservedCompFossilId, true);
            _reservedCompFossilId = 0;
        }
        else { gameRef.MapDialog.Show(_dt, true); }
    }

    public void OnSelectStart(WorldButton btn)
    {
        if (!btn.BtnEnable) { return; }

        // Reset so a Hide without OK ends selection without applying it.
        _isSelectOk = false;
        HideStandardUI(true, null);
        ShowSelectUI(true);
    }

    protected void OnSelectEnd(bool isSelect, bool isAnim)
    {
        // After a new choice the gauge is reset to zero so UpdateView animates it up from empty.
        if (isSelect) { InitInfoGauge(); }

        if (isAnim)
        {
            HideSelectUI(isSelect, isAnim, () =>
            {
                ShowStandardUI(isAnim);
                UpdateView(true);
            });
        }
        else
        {
            HideSelectUI(isSelect, isAnim);
            ShowStandardUI(isAnim);
            UpdateView(isAnim);
        }
    }

    public void OnSelectOk(WorldButton btn)
    {
        if (!btn.BtnEnable) { return; }

        // The selected entity's data may be null, which clears the display's fossil; completion
        // flags are recomputed for the new fossil so an already complete one is not animated.
        _dt.Own = _selectCtl.SelectedEntity.Data;
        _isComp = (_dt.Own != null) ? _dt.Own.Target.IsComplete : false;
        CollectionData collection = (_dt.Own != null) ? DataManager.Instance.Collection.GetById(_dt.Own.Target.Id) : null;
        _isCllComp = collection != null && collection.Target.IsComplete;
        _isSelectOk = true;
        DataManager.Instance.Save(DataType.BASE);
        // _selectVisible is still true here, so Hide routes to OnSelectEnd with isSelect true and
        // keeps the dialog open.
        Hide(true);
    }

    public void OnNext() { _selectCtl.Next(); }
    public void OnPrev()
    {
        _selectCtl.Perv();
    }

    public void OnSell(WorldButton btn)
    {
        if (!btn.BtnEnable) { return; }
        if (_dt.Own == null) { btn.SoundStatus = ButtonSoundStatus.BEEP; return; }

        GameReference.Instance.SellDialog.Show(_dt, true);
    }

    protected void OnGaugeUpdate(GameGauge gauge)
    {
        // The gauge text is white below 100 and, at 100 and above, a color 40% of the way from
        // CLR_STATUS_2 toward white.
        _gauge.Text.Color = _gauge.Value < 100 ?
            Color.white : Color.Lerp(Constants.CLR_STATUS_2, Color.white, 0.4f);

        var meterRect = _gauge.Text.LocalBounds;
        var col = _gauge.Text.Color;
        col.a = 0.6f;
        // The sub text sits 2 units right of the gauge text's bounds and takes its color at 0.6
        // alpha.
        _gaugeSubTxt.transform.LocalPositionX(meterRect.xMax + 2);
        _gaugeSubTxt.Color = col;
    }
}
