/*
 * Shows a fossil built up from owned parts. A factory loads the fossil's prefab by id and calls
 * Init(FossilData), which gathers the child parts and wires, hides them, then runs UpdateView.
 * UpdateView counts owned parts and picks one of two shadows. It then reveals each owned part's
 * wire chain up through its parents. Once every part is owned it shows the whole-fossil renderer,
 * then hides the pieces and child wires and leaves root wires shown. Parts and wires are looked up
 * by their position in child order, not by their own ids.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(SortingLayerControl))]
public class GameFossil : ObjectBase
{
    [Space(10f)]
    [SerializeField] protected uint _fossilId;
    /// <summary>
    /// Whole-fossil renderer; UpdateView shows it only once every part is owned and hides it
    /// otherwise.
    /// </summary>
    [SerializeField] protected ObjectRenderer _totalCtl;
    [Space(10f)]
    [SerializeField] protected ObjectRenderer _shadow0Ctl;
    [SerializeField] protected ObjectRenderer _shadow1Ctl;
    [SerializeField] protected SortingLayerControl _sorting;

    protected Material _baseMat = null;
    /// <summary>
    /// Init copies Data.Direction here without touching the scale, so the mirroring only changes
    /// through the Direction setter.
    /// </summary>
    protected DisplayDirection _direction = DisplayDirection.RIGHT;

    protected List<GameFossilPart> _partList = new List<GameFossilPart>();
    protected List<GameFossilWire> _wireList = new List<GameFossilWire>();

    

    //--------------------------------------
    // プロパティ
    //--------------------------------------
    public uint FossilId { get { return _fossilId; } }

    public DisplayDirection Direction
    {
        get { return _direction; }
        // Compares against the data's own direction rather than the previous value. It passes -1
        // to ScaleX when they differ and 1 when they match.
        set
        {
            _direction = value;
            if(_direction != Data.Direction) transform.ScaleX(-1);
            else transform.ScaleX(1);
        }
    }

    public SortingLayerControl Sorting { get { return _sorting; } }
    public FossilData Data { get; protected set; }

    //--------------------------------------
    // 生成
    //--------------------------------------

    static public GameFossil CreateByOwnId(int ownId, Transform parent)
    {
        // Looks up the owned fossil by ownId in the current museum and builds from its Target; the
        // prefab name ends in the target's Id, e.g. Id 12 loads
        // Prefabs/Fossil/GameFossilPrefab_12.
        OwnData<FossilData> tgtOwnDt = DataManager.Instance.Museum.Current.GetFossil(ownId);

        string path = string.Format("Prefabs/Fossil/GameFossilPrefab_{0}", tgtOwnDt.Target.Id);
        GameObject instance = (GameObject)Instantiate(Resources.Load(path), parent);
        GameFossil work = instance.GetComponent<GameFossil>();
        work.transform.localPosition = Vector3.zero;
        work.Init(tgtOwnDt.Target);

        return work;
    }
    static public GameFossil CreateByCollection(int fossilId, Transform parent)
    {
        CollectionData tgtCollectionDt = DataManager.Instance.Collection.GetById(fossilId);
        // Returns null when the collection has no entry for fossilId, before any prefab is loaded.
        if(tgtCollectionDt == null) return null;

        string path = string.Format("Prefabs/Fossil/GameFossilPrefab_{0}", tgtCollectionDt.Target.Id);
        GameObject instance = (GameObject)Instantiate(Resources.Load(path), parent);
        GameFossil work = instance.GetComponent<GameFossil>();
        work.transform.localPosition = Vector3.zero;
        work.Init(tgtCollectionDt.Target);

        return work;
    }

    public override bool Init()
    {
        // Data must be set first; Init(FossilData) assigns it, so calling this override before
        // that returns false.
        if(Data == null) return false;
        if(!base.Init()) return false;
        gameObject.name = string.Format("Fossil_{0}", Data.Id);
        _sorting = GetComponent<SortingLayerControl>();

        _totalCtl.Renderer.sortingOrder = 201;
        _sorting.AddOrder(1002);

        _direction = Data.Direction;

        // Children are collected in hierarchy order; GetPart and GetWire depend on that order,
        // since they index these lists by id minus one.
        GameFossilPart[] partList = GetComponentsInChildren<GameFossilPart>();
        _partList.AddRange(partList);

        GameFossilWire[] wireList = GetComponentsInChildren<GameFossilWire>();
        _wireList.AddRange(wireList);

        // Each part gets its record from Data by its own PartId and is then hidden whatever the
        // record says; UpdateView below re-shows the owned ones.
        for(int i=0; i<_partList.Count; i++) {
            GameFossilPart part = _partList[i];
            part.Init(Data.GetPart(part.PartId));
            part.Hide(false);
        }

        // All wires, roots included, must start hidden. The wire walk in UpdateView stops at the
        // first visible wire, so a wire left visible would keep its parents hidden.
        SetWireVisible(false, false);
        UpdateView(false);

        return true;
    }

    
    /// <summary>
    /// 化石データを元に初期化
    /// </summary>
    /// <param name="dt"></param>
    public bool Init(FossilData dt)
    {
        Data = dt;
        return Init();
    }

    public void OnDestroy()
    {
    }

    public void InitEditor(uint fossilId, ObjectRenderer totalCtl, ObjectRenderer shadow0Ctl, ObjectRenderer shadow1Ctl)
    {
        _fossilId = fossilId;
        _totalCtl = totalCtl;
        _shadow0Ctl = shadow0Ctl;
        _shadow1Ctl = shadow1Ctl;
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    /// <param name="isAnim"></param>
    public void UpdateView(bool isAnim)
    {
        // Refreshes each part from its data and counts the owned ones; a part without data counts
        // as not owned. Complete means every part is owned, e.g. 5 of 5; an empty part list also
        // passes, since 0 <= 0.
        int ownCnt = 0;
        for(int i=0; i<_partList.Count; i++) {
            _partList[i].UpdateView();
            if(_partList[i].Data == null) continue;
            if(_partList[i].Data.IsOwn) ownCnt++;
        }

        bool isComp = (_partList.Count <= ownCnt);

        if(ownCnt == 0) {
            SetShadowVisible(false);
        } else {
            SetShadowVisible(true);
            for(int i=0; i<_partList.Count; i++) {
                GameFossilPart tgtPart = _partList[i];
                if(tgtPart.Data == null || !tgtPart.Data.IsOwn) continue;

                // パーツの紐づいたワイヤーを
                // 親を含めて表示する
                GameFossilWire tgtWire = GetWire(tgtPart.PartId);
                // Climbs from the part's wire through ParentWire, showing each hidden wire and
                // stopping at the first one already visible. With isAnim, each newly shown wire
                // fades in from alpha 0 over 0.1 seconds.
                while(tgtWire != null && !tgtWire.Visible) {
                    bool lastVisible = tgtWire.Visible;
                    // すでに表示されているものはスルー
                    // こっちから先に親をタッチすると
                    // 親を表示したつもりが子供も表示状態になってしまう
                    tgtWire.Show(false);
                    if(isAnim && !lastVisible && tgtWire.Visible) {
                        tgtWire.Renderer.Alpha(0);
                        tgtWire.Renderer.DOFade(1, 0.1f);
                    }
                    tgtWire = tgtWire.ParentWire;
                }
            }
        }

        // After the whole fossil is up, the separate parts and child wires are hidden and only
        // root wires, those without a parent, stay visible.
        System.Action compAct = () =>
        {
            for(int i=0; i<_partList.Count; i++) {
                _partList[i].Hide(false);
            }
            SetWireVisible(false, true);
        };

        if(isComp) {
            // If the whole view is already shown, only compAct reruns. Otherwise it is shown and,
            // when animated, set to alpha 0 and faded to 1 over one second before compAct hides
            // the pieces.
            if(_totalCtl.Visible == false) {
                _totalCtl.Show(false);
                if(isAnim) {
                    _totalCtl.Renderer.Alpha(0);
                    _totalCtl.Renderer.DOFade(1, 1).OnComplete(() => {
                        compAct();
                    });
                } else {
                    _totalCtl.Renderer.Alpha(1);
                    compAct();
                }
            }else {
                compAct();
            }
        } else {
            // While any part is not owned, the whole-fossil renderer is hidden, leaving the
            // individual parts and wires as set above.
            _totalCtl.Hide(false);
        }
    }

    /// <summary>
    /// ワイヤーの表示を切り替える
    /// </summary>
    /// <param name="visible"></param>
	/// <param name="rootVisible"></param>
    protected void SetWireVisible(bool visible, bool rootVisible)
    {
        // Root wires (no ParentWire) follow rootVisible and every other wire follows visible. Init
        // passes false, false to hide them all, and the completed view passes false, true.
        for(int i=0; i<_wireList.Count; i++) {
            GameFossilWire tgtWire = _wireList[i];
            if(tgtWire.ParentWire == null) {
                // 親の場合はrootVisibleに従う
                if(rootVisible) {
                    _wireList[i].Show(false);
                }else {
                    _wireList[i].Hide(false);
                }
                continue;
            }
            if(visible) {
                _wireList[i].Show(false);
            }else {
                _wireList[i].Hide(false);
            }
        }
    }

    /// <summary>
    /// 影を切り替える
    /// </summary>
    /// <param name="visible"></param>
    protected void SetShadowVisible(bool visible)
    {
        if(visible) {
            // OwnPercent of 50 or more picks shadow1 and anything below picks shadow0, e.g. 40
            // shows shadow0; with Data null it also falls to shadow0.
            bool isOver = (Data != null && 50 <= Data.OwnPercent.Value);
            if(isOver) {
                _shadow0Ctl.Hide(false);
                _shadow1Ctl.Show(false);
            } else {
                _shadow0Ctl.Show(false);
                _shadow1Ctl.Hide(false);
            }
        } else {
            _shadow0Ctl.Hide(false);
            _shadow1Ctl.Hide(false);
        }
    }

    /// <summary>
    /// 該当のIDのパーツを返す
    /// </summary>
    /// <param name="partId"></param>
    /// <returns></returns>
    public GameFossilPart GetPart(int partId)
    {
        // Ids are 1-based positions in _partList, so id 3 returns the third part collected. Ids of
        // 0 or below, or past the end, give null, and the part's own PartId is not checked.
        int index = partId - 1;
        if(0 <= index && index < _partList.Count) {
            return _partList[index];
        }
        return null;
    }

    /// <summary>
    /// 該当のIDのワイヤーを返す
    /// </summary>
    /// <param name="partId"></param>
    /// <returns></returns>
    public GameFossilWire GetWire(int partId)
    {
        // Uses the same position rule as GetPart against _wireList, so part id 2 maps to the
        // second wire collected, whatever that wire's own PartId is.
        int index = partId - 1;
        if(0 <= index && index < _wireList.Count) {
            return _wireList[index];
        }
        return null;
    }
}
