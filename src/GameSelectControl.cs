using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Picks the fossil a display exhibits: lines up the owned fossils that fit the display's stand
/// type and are not shown elsewhere, and pages through them with Next and Perv.
/// </summary>
public class GameSelectControl : ObjectBase
{
    /// <summary>
    /// Distance between two fossils in the row.
    /// </summary>
    protected const float SPACE_X = 120f;

    [SerializeField] protected Transform _fossilContainer;

    protected List<SelectEntity> _list = new List<SelectEntity>();
    protected int _idx;
    protected Tween _tw;

    /// <summary>
    /// The fossil in the middle; its Data goes onto the display (null leaves it empty).
    /// </summary>
    public SelectEntity SelectedEntity
    {
        get { return (0 <= _idx && _idx < _list.Count) ? _list[_idx] : null; }
    }

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_tw);
    }

    /// <summary>
    /// Lists the choices for dt, starting at the fossil it shows now.
    /// </summary>
    public void Show(DisplayData dt, bool isAnim)
    {
        base.Show(isAnim);

        ClearList();

        MuseumData museum = DataManager.Instance.Museum.Current;
        // The fossil on show comes first, so the choice starts on it.
        if (dt.Own != null) { _list.Add(SelectEntity.Create(dt.Own)); }
        for (int i = 0; i < museum.Fossil.List.Count; i++)
        {
            OwnData<FossilData> own = museum.Fossil.List[i];
            if (own.Target == null || own.Target.StandType != dt.StandType) { continue; }
            if (IsOnDisplay(museum, own)) { continue; }
            _list.Add(SelectEntity.Create(own));
        }
        // With nothing to choose the display stays as it is.
        if (_list.Count <= 0) { _list.Add(SelectEntity.Create(null)); }

        for (int i = 0; i < _list.Count; i++)
        {
            SelectEntity et = _list[i];
            if (et.Data == null) { continue; }
            et.Fossil = GameFossil.CreateByOwnId(et.Data.Id, _fossilContainer);
            et.Fossil.transform.localPosition = new Vector3(i * SPACE_X, 0f, 0f);
        }
        SortingLayerControl.UpdateLayer(_fossilContainer, SortingLayerName.DisplayStatusDialog, MaskInteraction.VisibleInsideMask);

        _idx = 0;
        UpdatePosition(false);
    }

    /// <summary>
    /// Closes the choice; the owner reads SelectedEntity before (isSelect only says whether it did).
    /// </summary>
    public void Hide(bool isSelect, bool isAnim)
    {
        ClearList();
        base.Hide(isAnim);
    }

    public void Next()
    {
        if (_list.Count <= 1) { return; }
        // Past the last fossil it wraps to the first.
        _idx = (_idx + 1) % _list.Count;
        UpdatePosition(true);
    }

    public void Perv()
    {
        if (_list.Count <= 1) { return; }
        _idx = (_idx - 1 + _list.Count) % _list.Count;
        UpdatePosition(true);
    }

    /// <summary>
    /// True when another display already shows the fossil.
    /// </summary>
    protected bool IsOnDisplay(MuseumData museum, OwnData<FossilData> own)
    {
        for (int i = 0; i < museum.Display.List.Count; i++)
        {
            DisplayData disp = museum.Display.List[i];
            if (disp.Own != null && disp.Own.Id == own.Id) { return true; }
        }
        return false;
    }

    protected void UpdatePosition(bool isAnim)
    {
        DOTweenEx.Clear(_tw);
        _tw = null;

        float x = -_idx * SPACE_X;
        if (isAnim) { _tw = _fossilContainer.DOLocalMoveX(x, 0.2f); }
        else { _fossilContainer.LocalPositionX(x); }
    }

    protected void ClearList()
    {
        DOTweenEx.Clear(_tw);
        _tw = null;

        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].Fossil != null) { _list[i].Fossil.Remove(); }
        }
        _list.Clear();
        _idx = 0;
    }

    //==============================
    public class SelectEntity
    {
        public OwnData<FossilData> Data;
        public GameFossil Fossil;

        public static SelectEntity Create(OwnData<FossilData> dt)
        {
            return new SelectEntity { Data = dt };
        }
    }
}
