/*
 * Shows one museum exhibit: a stand plus the fossil owned by its DisplayData, placed either in a
 * museum room or in the status dialog. Init reads the display's data by id, sets the sorting for
 * its effects, binds the stand, and builds the fossil through UpdateFossil; UpdateView repeats
 * that step whenever the data may have changed. Sorting orders come from the room's BaseOrder and
 * from this display's rank among the room's displays. The display also collects gold objects, up
 * to three per relay entity of its stand, and hands the oldest extras to the room to fade out. It
 * can switch off its active particle systems while paused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mivera;
using DG.Tweening;

[RequireComponent(typeof(SortingLayerControl))]
public class GameDisplay : ObjectBase, IVisible {

    [SerializeField] protected GameStand _stand;
    [SerializeField] protected Material _displayMat;

    /// <summary>
    /// Created and replaced by UpdateFossil.
    /// </summary>
    protected GameFossil _fossil;

    [SerializeField] protected DisplayType _type;
    [SerializeField] protected SortingLayerControl _sorting;


    [SerializeField] private int _displayId;
    [Space(10)]
    [SerializeField] private SpriteMaskInteraction _maskInteraction;

    // MARK: - COMPLETE
    [Space(10)]
    [SerializeField] protected GameObject _compEff;
    /// <summary>
    /// Shown when the owned fossil is complete and performance mode is on; the large one is used
    /// for TYPE_4 stands.
    /// </summary>
    [SerializeField] protected GameObject _compEffLarge;

    // MARK: - GOLD
    protected List<GameMoney> _goldList = new List<GameMoney>();

    // info
    protected DisplayData _dt;


    // ref
    public GameMuseumRoom JoinedRoom { get; protected set; }
    public GameStand Stand { get { return _stand; } }
    public GameFossil Fossil { get { return _fossil; } }
    public DisplayType Type { get { return _type; } }
    public SortingLayerControl Sorting { get { return _sorting; } }
    public List<GameMoney> GoldList { get { return _goldList; } }
    public int GoldCnt { get { return _goldList.Count; } }
    /// <summary>
    /// Three gold slots per relay entity; for example, 2 relay entities allow 6 gold.
    /// </summary>
    public int GoldCntLimit { get { return _stand.RelayEtList.Count * 3; } }
    public int DisplayId { get { return _displayId; } }

    /// <summary>
    /// Setting this reapplies the value to every stand and fossil sprite renderer, inactive ones
    /// included.
    /// </summary>
    public SpriteMaskInteraction MaskInteraction {
        get {
            return _maskInteraction;
        } set {
            _maskInteraction = value;
            UpdateMaskInteraction();
        }
    }
	public DisplayData Data { get { return _dt; } }

    // MARK: create


    // BOOK: 外面から生成するとき
    public static GameDisplay Create(int dispId,Transform parentTf) {

        // Loads the prefab from Resources and initialises it with the id. No room is set here, so
        // Init succeeds only for displays whose type is not MUSEUM.
        GameObject objBase = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GameDisplayPrefab"),parentTf);
        GameDisplay ctl = objBase.GetComponent<GameDisplay>();
        ctl.Init(dispId);
        return ctl;
    }

    public bool Init(int dispId) {

        _displayId = dispId;
        // Clears the inherited init flag before running Init again with the new id.
        _isInit = false;

        return Init();
    }

    public bool Init(GameMuseumRoom floor) {

        // The room is set before Init because a MUSEUM display will not initialise without one.
        JoinedRoom = floor;

        if(!Init()) return false;

        return true;
    }


    // bind>Init2
    public override bool Init() {

        // Ids of 0 or below are rejected before any base setup runs.
        if(DisplayId <= 0) return false;

        // museum child >> ok
        // status child >> err
        
        // 表示中の展示物は,部屋が存在しないとだめ
        if(Type == DisplayType.MUSEUM && JoinedRoom == null) return false;
        
        if(!base.Init()) return false;

        // Must run before the stand and fossil setup below, which read _dt.
        _dt = DataManager.Instance.Museum.Current.GetDisplay(DisplayId);


        // Missing effect objects or particle systems only cause a log entry here, so the stand and
        // fossil still get set up.
        try{
            _compEff.SetActive(false);
            _compEffLarge.SetActive(false);

            // 2023/10/16 エフェクトのsortingLayerNameまわり
            ParticleSystem particleSys = _compEff.GetComponentInChildren<ParticleSystem>();
            Renderer rendererComp = particleSys.GetComponent<Renderer>();
            particleSys = _compEffLarge.GetComponentInChildren<ParticleSystem>();
            Renderer rendererCompLarge = particleSys.GetComponent<Renderer>();

            // Status displays draw their effects on the dialog layer; room displays put them 7000
            // orders above the room's base order.
            if(Type == DisplayType.STATUS) {
                rendererComp.sortingLayerName = SortingLayerName.DisplayStatusDialog.ToString();
                rendererCompLarge.sortingLayerName = SortingLayerName.DisplayStatusDialog.ToString();
            }else{
                rendererComp.sortingOrder = JoinedRoom.BaseOrder + 7000;
                rendererCompLarge.sortingOrder = JoinedRoom.BaseOrder + 7000;
            }
        } catch(Exception e) {
            Debug.LogFormat("Exception: {0}", e.ToString());
        }
        
        _stand.Init(_dt,this);

        // The stand, the pole and, later, the fossil renderers all share one material.
        _stand.Stand.Renderer.sharedMaterial = _displayMat;
        _stand.Pole.Renderer.sharedMaterial = _displayMat;

        UpdateFossil();
        UpdateMaskInteraction();

        UpdateView(false);

        return true;
    }

    // MARK: pause

    protected ParticleSystem[] _pauseParticleArr;

    public override void Pause() {

        // A second Pause is ignored, so the saved list of running particle systems is not
        // replaced.
        if(_pauseParticleArr != null) return;

        // Only systems that are themselves active are recorded and switched off. Resume then turns
        // back on just those, and systems hidden before the pause stay hidden.
        _pauseParticleArr = Array.FindAll(GetComponentsInChildren<ParticleSystem>(),(ParticleSystem obj)=> {
            return obj.gameObject.activeSelf;
        });
        foreach(var ps in _pauseParticleArr) {
            ps.gameObject.SetActive(false);
        }
    }
    public override void Resume() {

        if(_pauseParticleArr == null) return;

        foreach(var ps in _pauseParticleArr) {
            ps.gameObject.SetActive(true);
        }
        // Clearing the list lets the next Pause record again.
        _pauseParticleArr = null;
    }

    // MARK: depend visible group

    
    public void RestoreContent() {
        Show(false);
        UpdateView(false);
    }
    public void HideContent() {
        Hide(false);
    }


    // MARK: fossil

    protected int GetOrderIdx() {

        // Ranks this display among its room's displays: higher y comes first, and within the same
        // rounded y, larger x comes first. Example: displays at (0,40), (0,10) and (-20,10) get
        // ranks 0, 1 and 2. Without a room the rank is 0.
        if(JoinedRoom == null) return 0;

        List<GameDisplay> dispOrder = new List<GameDisplay>();
        dispOrder.AddRange(JoinedRoom.DisplayList.ToArray());
        dispOrder.Sort((GameDisplay a,GameDisplay b)=> {
            // 2017-10-22 右が手前だったので調整
            if(Mathf.RoundToInt(a.transform.localPosition.y)  == Mathf.RoundToInt(b.transform.localPosition.y)) return Mathf.CeilToInt(b.transform.localPosition.x - a.transform.localPosition.x);

            return Mathf.CeilToInt(b.transform.localPosition.y - a.transform.localPosition.y);
        });
        return dispOrder.IndexOf(this);
    }

    protected void UpdateFossil() {

        DataManager dm = DataManager.Instance;

        // 化石生成
        bool isCreate = true;

        // 展示化石更新
        if(_fossil != null) {
            // 表示している化石と違う場合は、いったん削除
            if(_dt.Own != null && _fossil.Data == _dt.Own.Target)
                isCreate = false;
            else
                _fossil.Remove();
        }

        _compEff.SetActive(false);
        _compEffLarge.SetActive(false);

        if(_dt != null && _dt.Own != null) {

            GameFossil fossil = _fossil;
            if(isCreate) {
                // Each rank step adds 500 orders. For example, rank 2 adds 1000 + 2 + 1000 = 2002
                // to the fossil's sorting. The display's own sorting is then reinitialised and
                // offset by the room's BaseOrder.
                fossil = GameFossil.CreateByOwnId(_dt.Own.Id,transform);
                _fossil = fossil;

                // アイテムのソート順を調整する
                if(JoinedRoom != null){
                    // museum
                    _fossil.Sorting.AddOrder(1000 + 2 + (GetOrderIdx() * 500));   // +2>fossilBase 1000
                    Sorting.InitList(true);
                    Sorting.AddOrder(JoinedRoom.BaseOrder);
                }
            }
            
            Vector3 pos = _dt.Own.Target.OffsetPosition;
            // The offset is set up for the fossil's own direction. When the display faces the
            // other way, x is mirrored, so an offset of (12,5) becomes (-12,5).
            if(_dt.Direction != _dt.Own.Target.Direction)
                pos.x *= -1;
            fossil.transform.localPosition = pos;
            _fossil.Direction = _dt.Direction;
            

            // COMPLETE
            if(_dt.Own.Target.IsComplete && dm.Game.IsPerformance.Value) {
                if(_dt.StandType == StandType.TYPE_4) _compEffLarge.SetActive(true);
                else _compEff.SetActive(true);
            } else {
                _compEff.SetActive(false);
                _compEffLarge.SetActive(false);
            }

            SpriteRenderer[] fossilRdrArr = _fossil.GetComponentsInChildren<SpriteRenderer>();
            for(int i = 0;i < fossilRdrArr.Length;i++)
                fossilRdrArr[i].sharedMaterial = _displayMat;
            switch(Type) {
            case DisplayType.MUSEUM:
                break;
            case DisplayType.STATUS:
                // Status displays move every sprite, inactive ones included, onto the dialog layer
                // and show them only inside its mask.
                foreach(SpriteRenderer rd in GetComponentsInChildren<SpriteRenderer>(true)) {
                    rd.sortingLayerName = "DisplayStatusDialog";
                    rd.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Shows the display body first, then the fossil and the stand; the stand always appears
    /// without animation.
    /// </summary>
    public override void Show(bool isAnim) {
        base.Show(isAnim);
        if(JoinedRoom != null){
            // 浮遊アイテムタイプに重ならないようにしてる
            Sorting.AddOrder(JoinedRoom.BaseOrder);
        }
        if(_fossil != null) _fossil.Show(isAnim);
        _stand.Show(false);
    }
    public override void Hide(bool isAnim) {
        // The fossil and stand are hidden before the display body.
        if(_fossil != null) _fossil.Hide(isAnim);
        _stand.Hide(isAnim);
        base.Hide(isAnim);
    }

    public void UpdateView(bool isAnim) {

        // Rebuilds or repositions the fossil from the current data first, so the view update works
        // on the right fossil.
        UpdateFossil();
        if(_fossil != null) _fossil.UpdateView(isAnim);
        _stand.UpdateView(isAnim);
    }

    public void MakeStand() {
        // Updates the data first, then animates the stand to match.
        _dt.MakeStand();
        _stand.UpdateView(true);
    }

    // 見栄えのためにスプライトで離れたところにあるけど接続する便利スタンド関数
	public RelayEntity GetRelayEtEmpty(RelayDirection direction,bool isBus){
		
		return _stand.GetRelayEtEmpty(direction,isBus);
	}

    public void GetCleanerTilePos(Vector2Int tilePos,out Vector2Int startTilePos,out Vector2Int endTilePos) {

        List<Vector2Int> tilePosList = _stand.CleanerTileList;
        // Picks the cleaner end tile nearer to tilePos as the start, using the left tile when the
        // distances tie. Example: tilePos (0,0) with ends (1,0) and (3,0) gives distances 1 and 3,
        // so the start is (1,0) and the end is (3,0). Needs at least two entries in
        // CleanerTileList.
        var checkDist = Vector2Int.Distance(tilePos,tilePosList[0]);
        var checkDist2 = Vector2Int.Distance(tilePos,tilePosList[1]);

        // 2022-12-17 同じ値になった場合は、left側を使用する
        if(checkDist <= checkDist2) {
            startTilePos = tilePosList[0];
            endTilePos = tilePosList[1];
        } else {
            startTilePos = tilePosList[1];
            endTilePos = tilePosList[0];
        }
    }


    // MARK: layout

    protected void UpdateMaskInteraction() {
        SpriteRenderer[] rdrArr = _stand.GetComponentsInChildren<SpriteRenderer>(true);
        for(int i = 0;i < rdrArr.Length;i++) {
            rdrArr[i].maskInteraction = MaskInteraction;
        }

        if(_fossil != null) {
            rdrArr = _fossil.GetComponentsInChildren<SpriteRenderer>(true);
            for(int i = 0;i < rdrArr.Length;i++) {
                rdrArr[i].maskInteraction = MaskInteraction;
            }
        }
    }


    // MARK:- GOLD

    public void JoinGold(GameMoney ctl) {
        // The gold joins first and is only then checked against the limit, so the newest gold is
        // kept.
        _goldList.Add(ctl);
        ctl.JoinedDisplay = this;

        // While the display is over the limit, the oldest gold (index 0) is handed to the room to
        // fade out, and the loop ends only once the count is back at the limit. Example: with a
        // limit of 6, a seventh gold makes the first one fade out.
        while(GoldCntLimit < GoldCnt) {
            GameMoney fadeoutGold = GoldList[0];
            if(JoinedRoom != null) JoinedRoom.FadeoutMoney(fadeoutGold);
        }
    }
    public void UnjoinGold(GameMoney ctl) {
        // Clears the back-reference set by JoinGold.
        _goldList.Remove(ctl);
        ctl.JoinedDisplay = null;
    }
}
