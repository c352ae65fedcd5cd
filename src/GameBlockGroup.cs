/*
 * Builds and runs a dig board made of up to three stacked layers of GameBlock objects laid out in
 * a staggered grid. It hides fossil, fossil-piece and money parts under randomly chosen root
 * blocks and tracks a dig budget shown on a gauge. Init must run first: it clears the old board,
 * clamps the stage size, creates and links the layers, and reveals the blocks with staggered
 * delays, after which parts are added and StartGame switches to PLAYING. RunDig charges each dig
 * against the budget, and every block's OnResearch event reaches OnBlockResearch, which collects
 * uncovered parts and ends the game through RunEnd. Machine, radar and damage-rate items change
 * the tool cost and the board's visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameBlockGroup : ObjectBase {

  [SerializeField]
  protected GameResearchBg _bg = null;
  protected ResearchStatus _status = ResearchStatus.INIT;
  public bool IsItemRuning = false;
  public bool IsRadarUsed = false;
  /// <summary>
  /// Layout steps come from these sizes: a column step of (24-8)*2 = 32 units, a row step of
  /// (22-4)*0.5 = 9 units, and odd rows shifted right by 24-8 = 16.
  /// </summary>
  protected static Vector2 BLOCK_SIZE = new Vector2(24f, 22f);
  protected static Vector2 MARGIN_SIZE = new Vector2(8f, 8f);
  protected const float SIDE_H = 4f;
  [SerializeField]
  protected Transform _container = null;
  [Space(10f)]
  [SerializeField]
  protected GameResearchGauge _gauge = null;
  [SerializeField]
  protected ScoreText _scoreTxt = null;
  [SerializeField]
  protected GameScoreBalloon _addBalloon = null;

  [Space(10f)]
  [SerializeField]
  protected WorldButton _powBtn = null;
  [SerializeField]
  protected ObjectRenderer _pow1Rdr = null;
  [SerializeField]
  protected ObjectRenderer _pow2Rdr = null;
  [Space(10f)]
  [SerializeField]
  protected Transform _pieceContainer = null;
  [SerializeField]
  protected Transform _blockPartContainer = null;

  protected int _fossilId = 0;
  protected FossilMaster _fossilMst = null;

  /// <summary>
  /// Multiplier applied to the tool cost in RunDig after a cast to int; loaded from player data in
  /// Init and flipped by OnUpdateDamageRate.
  /// </summary>
  protected DamageRate _rate = DamageRate.SINGLE;
  /// <summary>
  /// Selects what OwnToolData returns; RunDig resets it to DEFAULT, so a machine value lasts for
  /// exactly one dig.
  /// </summary>
  public enum OwnToolType : int {
    DEFAULT = 0,
    MACHINE_1 = 1,
    MACHINE_2 = 2,
  }
  public OwnToolType ToolType = OwnToolType.DEFAULT;
  protected OwnData<ToolData> _ownToolDt = null;
  /// <summary>
  /// Callbacks start as empty lambdas so they can be invoked without null checks.
  /// </summary>
  public Action<GameBlock> OnResearch = (GameBlock ctl) => {};
  public Action OnStart = () => {};
  public Action OnFinish = () => {};
  /// <summary>
  /// Far edge of the furthest block across all layers, grown in CreateBlocks; used to centre
  /// _container and to size the frame and items.
  /// </summary>
  protected Vector2 _groupSize = Vector2.zero;
  /// <summary>
  /// Column and row counts after Init has made them odd and clamped them.
  /// </summary>
  protected Vector2Int _length = Vector2Int.zero;
  [SerializeField]
  protected List<GameResearchGet> _getContainerList = new List<GameResearchGet>();
  [Space(10f)]
  protected List<GameResearchPartBase> _partList = new List<GameResearchPartBase>();
  protected List<GameBlock> _blockList = new List<GameBlock>();
  /// <summary>
  /// Per-layer grids indexed [column, row], holding only alternate positions, so a row of width 7
  /// needs 4 columns; on odd rows the last cell stays null.
  /// </summary>
  protected GameBlock[,] _block0Arr;
  protected GameBlock[,] _block1Arr;
  protected GameBlock[,] _block2Arr;
  /// <summary>
  /// True when the collection holds no parts yet; the first part placed afterwards goes to a fixed
  /// cell, and that cell is highlighted.
  /// </summary>
  protected bool _isFirst;
  /// <summary>
  /// Looping highlight on the first root block; cleared in Init, in OnDestroy and when tutorial
  /// step 6 succeeds.
  /// </summary>
  protected Tween _firstTw;
  protected Tween _gaugeTw;
  protected Tween _gaugeBgTw;
  protected Tween _gaugeMeterTw;
  /// <summary>
  /// Machine created by OnUseMachine1 and consumed by the next RunMachine call.
  /// </summary>
  protected GameDigMachineItem _item;

  #region getter/setter

  public ResearchStatus Status { get { return _status; } }
  public bool IsStart { get; protected set; }
  public Transform BlockPartContainer { get { return _blockPartContainer; } }
  public DamageRate Rate { get { return _rate; } }

  /// <summary>
  /// For the machine types, each read builds a new OwnData with its info type set to NONE; for
  /// DEFAULT it returns the tool stored by Init.
  /// </summary>
  public OwnData<ToolData> OwnToolData {
    get { 
      switch (ToolType) {
      case OwnToolType.MACHINE_1:
        ToolData tDt1 = ToolData.Create(10001, 0);
        OwnData<ToolData> oDt1 = OwnData<ToolData>.Create(tDt1);
        oDt1.Info.Type = InformationType.NONE;
        return oDt1;
      case OwnToolType.MACHINE_2:
        ToolData tDt2 = ToolData.Create(10002, 0);
        OwnData<ToolData> oDt2 = OwnData<ToolData>.Create(tDt2);
        oDt2.Info.Type = InformationType.NONE;
        return oDt2;
      default:
        return _ownToolDt;
      }      
    }
  }
  public int Count { get; protected set; }
  public int CountTotal { get; protected set; }
  /// <summary>
  /// RunDig clamps Count to CountTotal, so this value is at least zero after a dig.
  /// </summary>
  public int CountLeft { get { return CountTotal - Count; } }
  public int FossilCount { get; protected set; }
  public int FossilCountTotal { get; protected set; }

  public Vector2 GroupSize { get { return _groupSize; } }
  public List<GameResearchPartBase> PartList { get { return _partList; } }
  public List<GameBlock> BlockList { get { return _blockList; } }
  /// <summary>
  /// Returns true for an empty block list as well.
  /// </summary>
  public bool IsCrushedAll {
    get {
      for (int i = 0; i < BlockList.Count; i++) {
        if (!BlockList[i].IsCrushedRaw) { return false; }
      }
      return true;
    }
  }

  #endregion

  #region virtual method

  /// <summary>
  /// These subscriptions are undone in OnDestroy.
  /// </summary>
  protected override void Awake() {
    base.Awake();
    _addBalloon.OnUpdate += OnUpdateBalloon;
    _gauge.OnUpdate += OnGaugeUpdate;
  }
  /// <summary>
  /// Besides unsubscribing, this stops the highlight tween and removes every block and part still
  /// held.
  /// </summary>
  protected void OnDestroy() {
    _addBalloon.OnUpdate -= OnUpdateBalloon;
    _gauge.OnUpdate -= OnGaugeUpdate;

    _firstTw.Clear();

    RemoveBlocks();
  }

  #endregion

  /// <summary>
  /// Worked example: a stage of 6 by 14 with 4 layers becomes 7 by 15 with 3 layers; a width of 14
  /// becomes 15 and is then clamped to 13.
  /// </summary>
  public void Init(int fossilId, StageEntity stageEt, int countTotal, bool isSide=true, Action onComplete=null) {
    var mng = DataManager.Instance;
    _firstTw.Clear();

    int lenX = stageEt.LengthX;
    int lenY = stageEt.LengthY;
    int layer = stageEt.Layer;
    // Forces odd counts; the clamp bounds 5, 13 and 17 are themselves odd, so the results stay
    // odd.
    if (lenX % 2 == 0) { lenX++; }
    if (lenY % 2 == 0) { lenY++; }
    lenX = Mathf.Clamp(lenX, 5, 13);
    lenY = Mathf.Clamp(lenY, 5, 17);
    layer = Mathf.Clamp(layer, 1, 3);

    _fossilId = fossilId;
    _fossilMst = FossilMaster.Load(_fossilId, false);
    _ownToolDt = mng.Tool.Default;
    _length = new Vector2Int(lenX, lenY);
    _groupSize = Vector2.zero;
    _status = ResearchStatus.INIT;
    IsStart = false;
    Count = 0;
    CountTotal = countTotal;
    FossilCount = 0;
    FossilCountTotal = 0;
    IsItemRuning = false;
    IsRadarUsed = false;
    ToolType = OwnToolType.DEFAULT;
    _item = null;
    _rate = mng.Player.DigRate.Value;
    // Records whether the collection is empty before any part is placed, so that InitPart can
    // treat the first placement specially.
    _isFirst = mng.Collection.GetPartCntAll() <= 0;

    GameResearchFossilBase.ClearMaterial();
    GameResearchMoney.ClearMaterial();

    // Clears the previous board, including the layer arrays and parts, before new layers are
    // created.
    RemoveBlocks();
    if (_gauge != null) {
      _gauge.ValueMax = CountTotal;
      _gauge.UpdateValue(CountLeft);
      // Called only when a gauge exists, because UpdateDamageRate also writes to _gauge.
      UpdateDamageRate();
    }
    for (int i1 = 0; i1 < _getContainerList.Count; i1++) {
      _getContainerList[i1].UpdateView(ResearchBoxType.NONE, false);
      _getContainerList[i1].Clear();
    }
    if (_bg != null) {
      int wallId = 0;
      int backId = 0;
      FossilMaster.GetResearchBgId(_fossilId, out wallId, out backId);
      _bg.UpdateView(wallId, backId);
    }


    // Layers are created from the deepest to the front; _groupSize takes the maximum across all of
    // them.
    for (int layerIdx = layer-1; 0 <= layerIdx; layerIdx--) { CreateBlocks(_length, layerIdx, stageEt, isSide); }
    // Every block is initialised and hidden so that the staggered Show calls below reveal them.
    for (int i = 0; i < _blockList.Count; i++) {
      _blockList[i].Init();
      _blockList[i].Hide();
    }
    float maxDelayTime = 0f;
    for (int layerIdx = 0; layerIdx < layer; layerIdx++) {
      var arr = GetBlockArr(layerIdx);
      for (int i1 = 0; i1 < arr.GetLength(1); i1++) {
        for (int i0 = 0; i0 < arr.GetLength(0); i0++) {
          // Example with 3 layers: cell (2,4) on layer 0 gets 0.04 + 0.08 + 0.7 + 2*0.3 = 1.42 s,
          // while deeper layers start earlier. Null cells still count toward maxDelayTime.
          float delayTime = (i0 * 0.02f) + (i1 * 0.02f) + 0.7f;
          delayTime += (((layer - 1) - layerIdx) * 0.3f);
          if (arr[i0,i1] != null) { arr[i0,i1].Show(true, delayTime); }
          maxDelayTime = Mathf.Max(maxDelayTime, delayTime);
        }
      }
    }
    // onComplete fires 0.2 s before the last block's reveal starts, and never earlier than zero.
    maxDelayTime = Mathf.Max(maxDelayTime - 0.2f, 0f);

    // Frame widths use 32 units per column of layer 0, which matches the column step of the
    // blocks.
    Vector2Int size = new Vector2Int(_block0Arr.GetLength(0), _block0Arr.GetLength(1));
    // Shifts the container so that the block area is centred on this object.
    _container.transform.localPosition = -_groupSize * 0.5f;
    // 枠のオブジェクト位置調整
    if (_bg != null) {
      if (_bg.Frame.BorderBottomRdr != null) {
        // The offsets sum to 0.5, so the bottom border sits half a unit above the lower edge of
        // the board.
        _bg.Frame.BorderBottomRdr.transform.localPosition = new Vector3(0f, -_groupSize.y * 0.5f + 8.5f - 18f + 10f, 0f);
        _bg.Frame.BorderBottomRdr.size = new Vector2(32f * size.x, _bg.Frame.BorderBottomRdr.size.y);
      }
      if (_bg.Frame.BorderBottomCoverRdr != null) {
        _bg.Frame.BorderBottomCoverRdr.size = new Vector2(32f * size.x, _bg.Frame.BorderBottomCoverRdr.size.y);
      }
      if (_bg.Frame.BorderTopGroupTf != null) {
        _bg.Frame.BorderTopGroupTf.localPosition = new Vector3(0f, _groupSize.y * 0.5f - 2.5f, 0f);
        var ary = _bg.Frame.BorderTopGroupTf.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < ary.Length; i++) {
          ary[i].size = new Vector2(32f * size.x, ary[i].size.y);
        }
      }
      if (_bg.Frame.GroundRdr != null) {
        _bg.Frame.GroundRdr.size = GroupSize;
      }
      if(_bg.Frame.BorderTop1Rdr != null) {
        // Extra top border strips are shown only when the second and third layers exist.
        _bg.Frame.BorderTop1Rdr.enabled = (2 <= layer);
      }
      if(_bg.Frame.BorderTop2Rdr != null) {
        _bg.Frame.BorderTop2Rdr.enabled = (3 <= layer);
      }
    }

    // With false as the last argument, DOTween's DelayedCall follows the time scale instead of
    // ignoring it.
    DOVirtual.DelayedCall(maxDelayTime, () => {
      if (onComplete != null) { onComplete.Invoke(); }
    }, false);

    // Parts are shown 0.5 s after onComplete, which is after the blocks have been revealed.
    DOVirtual.DelayedCall(maxDelayTime + 0.5f, () => {
      for (int i = 0; i < _partList.Count; i++) {
        _partList[i].Show(false);
      }
    }, false);

  }
  /// <summary>
  /// Gives each fossil or piece part in _partList one get box, in list order. The loop stops at the
  /// first part that is not a fossil type, so fossil parts must be added before money for all of
  /// them to get a box. Any remaining boxes are blanked.
  /// </summary>
  public void StartGame() {
    int idx = -1;
    for (int i = 0; i < _partList.Count; i++) {
      var ctl = _partList[i] as GameResearchFossilBase;
      if (ctl == null) { break; }
      var type = (ctl is GameResearchFossilPiece) ? ResearchBoxType.PIECE : ResearchBoxType.FOSSIL;
      idx++;
      if (idx < _getContainerList.Count) {
        _getContainerList[idx].UpdateView(type, true);
      }
    }
    for (int i = idx + 1; i < _getContainerList.Count; i++) {
      _getContainerList[i].UpdateView(ResearchBoxType.NONE, false);
    }
    _bg.StartGame();
    _status = ResearchStatus.PLAYING;
    OnStart();
  }
  /// <summary>
  /// The status becomes RESULT at once, and the save and play-count update also happen immediately.
  /// OnFinish, the background's end and the material reset run after the delay.
  /// </summary>
  public void EndGame(float delay=0f) {
    var mng = DataManager.Instance;
    var dialog = GameReference.Instance.ResearchDialog;
    DisplayData dDt = dialog.Data;

    _status = ResearchStatus.RESULT;

    DOVirtual.DelayedCall(delay, () => {
      OnFinish();
      _bg.EndGame();
      GameResearchFossilBase.ClearMaterial();
      GameResearchMoney.ClearMaterial();
    }, false);

    #region stamina

    if (dDt != null && dDt.Own != null && dDt.Own.Target != null) {
      // Adds the number of units spent on digging (Count) to the dialog target's play count.
      dDt.Own.Target.AddPlayCnt(Count, true);
    }

    #endregion

    mng.Save(DataType.BASE);
  }
  /// <summary>
  /// Only layer 0 is paused here; deeper layers are paused at creation in CreateBlocks. ResumeGame
  /// likewise resumes only layer 0.
  /// </summary>
  public void PauseGame() {
    _status = ResearchStatus.PAUSE;
    var arr = GetBlockArr(0);
    for (int i1 = 0; i1 < arr.GetLength(1); i1++) {
      for (int i0 = 0; i0 < arr.GetLength(0); i0++) {
        if (arr[i0, i1] != null) { arr[i0, i1].Pause(); }
      }
    }
  }
  public void ResumeGame() {
    _status = ResearchStatus.PLAYING;
    var arr = GetBlockArr(0);
    for (int i1 = 0; i1 < arr.GetLength(1); i1++) {
      for (int i0 = 0; i0 < arr.GetLength(0); i0++) {
        if (arr[i0, i1] != null) { arr[i0, i1].Resume(); }
      }
    }
  }

  /// <summary>
  /// Returns null for indexes outside 0 to 2 and for layers that were not created.
  /// </summary>
  public GameBlock[,] GetBlockArr(int layerIdx) {
    switch(layerIdx) {
    case 0: return _block0Arr;
    case 1: return _block1Arr;
    case 2: return _block2Arr;
    }
    return null;
  }
  /// <summary>
  /// Returns null for a missing layer, for out-of-range indexes and for the empty last cell of an
  /// odd row.
  /// </summary>
  public GameBlock GetBlock(int x, int y, int layerIdx) {
    var arr = GetBlockArr(layerIdx);
    if (arr == null) { return null; }
    if (x < 0 || arr.GetLength(0) <= x) { return null; }
    if (y < 0 || arr.GetLength(1) <= y) { return null; }
    return arr[x, y];
  }
  /// <summary>
  /// Steps from a cell to a neighbour using the same scheme as the links in CreateBlocks: T and B
  /// move two rows, and diagonals move one row. From odd row (2,3), TR gives (3,4); from even row
  /// (2,4), TR gives (2,5) and TL gives (1,5). An unknown string leaves the index unchanged.
  /// </summary>
  public Vector2Int GetBlockIdx(string drStr, Vector2Int len) {
    Vector2Int idx = len; 
    bool isTriangle = Mathf.Abs(len.y) % 2 == 1;
    switch (drStr) {
    case "T":
      idx += new Vector2Int(0, 2);
      break;
    case "B":
      idx += new Vector2Int(0, -2);
      break;
    case "TR":
      idx += new Vector2Int(isTriangle ? 1 : 0, 1);
      break;
    case "BR":
      idx += new Vector2Int(isTriangle ? 1 : 0, -1);
      break;
    case "TL":
      idx += new Vector2Int(isTriangle ? 0 : -1, 1);
      break;
    case "BL":
      idx += new Vector2Int(isTriangle ? 0 : -1, -1);
      break;
    }
    return idx;
  }
  /// <summary>
  /// Makes up to 10 random tries for a block on which CheckExsits accepts the part's direction
  /// shape. On even rows, half of the tries keep away from the first and last columns, except for
  /// fossil 1201. Null cells are skipped. As a last resort it tries the middle cell, e.g. [2,5] for
  /// a 7 by 11 board, and otherwise returns null.
  /// </summary>
  protected GameBlock GetEmptyRootBlock(BlockDirection dr, int layerIdx) {
    var arr = GetBlockArr(layerIdx);
    GameBlock ctl = null;
    for (int i = 0; i < 10; i++) {
      int tY = Utils.GetRandom(0, arr.GetLength(1) - 1);
      bool isFreeX = (_fossilId == 1201) ? true : (tY % 2 == 1 || Utils.GetRandomBool());
      int tX = isFreeX ? Utils.GetRandom(0, arr.GetLength(0) - 1) : Utils.GetRandom(1, arr.GetLength(0) - 2);
      ctl = arr[tX, tY];
      if (ctl == null) { continue; }
      if (ctl.CheckExsits(dr, hasPart: true)) { return ctl; }
    }
    ctl = arr[Mathf.FloorToInt(arr.GetLength(0) * 0.5f), Mathf.FloorToInt(arr.GetLength(1) * 0.5f)];
    if (ctl.CheckExsits(dr, hasPart: true)) { return ctl; }
    return null;
  }
  /// <summary>
  /// Fixed cell [1,3], which exists even on the smallest clamped board of 5 by 5.
  /// </summary>
  protected GameBlock GetEmptyRootBlockCenter(BlockDirection dr, int layerIdx) {
    var arr = GetBlockArr(layerIdx);
    var ctl = arr[1, 3];
    if (ctl.CheckExsits(dr, hasPart: true)) { return ctl; }
    return null;
  }

  #region part method

  /// <summary>
  /// FossilCountTotal grows only when placement succeeds, and CheckEnd compares it with
  /// FossilCount.
  /// </summary>
  public bool AddFossil(FossilPartData dt, int layerIdx, bool isPiece) {
    var ctl = GameResearchFossil.Create(dt, ResearchFossilStatus.DIG, this, _container);
    if (InitPart(ctl, layerIdx)) {
      FossilCountTotal++;
      return true;
    }
    return false;
  }
  /// <summary>
  /// Pieces do not add to FossilCountTotal, so finding them never ends the game by itself.
  /// </summary>
  public bool AddFossilPiece(FossilData dt, int pieceId, int layerIdx, bool isPiece) {
    var ctl = GameResearchFossilPiece.Create(dt, pieceId, ResearchFossilStatus.DIG, this, _container);
    if (InitPart(ctl, layerIdx)) { 
      return true; 
    }
    return false;
  }
  public bool AddMoney(int amount, int layerIdx) {
    var ctl = GameResearchMoney.Create(amount, this, _container);
    return InitPart(ctl, layerIdx);
  }
  /// <summary>
  /// _isFirst is cleared on the first call whether or not a block is found. The sorting value
  /// passed is 1200 + 100*(2-layer) - 20, e.g. 1380 on layer 0: below that layer's blocks (1401 and
  /// up) and above every layer-1 block (at most 1317).
  /// </summary>
  protected bool InitPart(GameResearchPartBase ctl, int layerIdx) {
    var isFirst = _isFirst;
    _isFirst = false;
    var blCtl = isFirst ? GetEmptyRootBlockCenter(ctl.Direction, layerIdx) : GetEmptyRootBlock(ctl.Direction, layerIdx);
    if (blCtl != null) {
      _partList.Add(ctl);
      ctl.Sorting.UpdateLayer(SortingLayerName.ResearchDialog, MaskInteraction.VisibleInsideMask);
      ctl.Sorting.AddOrder(1200 + (100 * (2 - layerIdx)) - 20);

      // The highlight pulses between a blue and a version lightened 60% toward white, twice, then
      // pauses 1 s and loops forever.
      if (isFirst) {
        var clr2 = new Color(143f/255f, 176f/255f, 236f/255f);
        var clr1 = Color.Lerp(clr2, Color.white, 0.6f);
        blCtl.Renderer.color = clr1;
        DOVirtual.DelayedCall(0.26f, () => {
          _firstTw = DOTween.Sequence()
            .AppendCallback(() => { blCtl.Renderer.color = clr2; })
            .Append(blCtl.Renderer.DOColor(clr1, 0.6f).SetEase(Ease.Linear))
            .AppendCallback(() => { blCtl.Renderer.color = clr2; })
            .Append(blCtl.Renderer.DOColor(clr1, 0.6f).SetEase(Ease.Linear))
            .AppendInterval(1f)
            .SetLoops(-1);
        }, false);
      }
      ctl.RootBlock = blCtl;
      // Only whole fossils carry a position offset from their root block.
      if (ctl is GameResearchFossil) {
        var dt = ((GameResearchFossil)ctl).Data;
        Vector3 offsetPos = dt.OffsetPosition;
        ctl.transform.localPosition = blCtl.transform.localPosition + offsetPos;
      } else {
        ctl.transform.localPosition = blCtl.transform.localPosition;
      }
      blCtl.SetPart(ctl.Direction, ctl);
      // Moving the part to index 0 first makes parent index minus 1 the slot directly before the
      // root block's layer object.
      ctl.transform.SetAsFirstSibling();
      ctl.transform.SetSiblingIndex(blCtl.transform.parent.GetSiblingIndex() - 1);
      ctl.Hide();

      return true;
    }
    // A part that found no free root block is removed, so the caller gets false and the list stays
    // unchanged.
    ctl.Remove();
    return false;
  }

  #endregion

  /// <summary>
  /// Creates one layer: a parent object, a grid of blocks with random block types, optional side
  /// pieces on odd rows, and six-way neighbour links.
  /// </summary>
  protected void CreateBlocks(Vector2Int length, int layerIdx, StageEntity stageEt, bool isSide) {
    var parentTf = (new GameObject()).transform;
    parentTf.parent = _container.transform;
    parentTf.localPosition = Vector3.zero;
    parentTf.localScale = new Vector3(1f, 1f, 1f);
    parentTf.name = string.Format("Layer_{0}", layerIdx);

    var blockArr = new GameBlock[Mathf.CeilToInt(length.x * 0.5f), length.y];
    switch (layerIdx) {
    case 0: _block0Arr = blockArr; break;
    case 1: _block1Arr = blockArr; break;
    case 2: _block2Arr = blockArr; break;
    }
    int yMax = blockArr.GetLength(1);
    int xMax = blockArr.GetLength(0);
    // Real block count: one cell is dropped on each odd row, e.g. 4 columns by 11 rows gives 44 -
    // 5 = 39.
    int blockCntMax = yMax * xMax - Mathf.FloorToInt((yMax - 1) * 0.5f);

    // インデックスリスト
    List<int> list = new List<int>();
    for (int i = 0; i < blockCntMax; i++) {
      list.Add(i);
    }
    // Shuffled indexes are handed out in order to ID_2, ROCK_2 and ROCK_1; counts larger than the
    // cells left are cut short. blockIdx below numbers the placed blocks in the same row-major
    // order.
    list.Shuffle();

    StageLayerEntity layerEt = stageEt.GetLayer(layerIdx);
    List<int> rockBlockIdxList1 = new List<int>();
    List<int> rockBlockIdxList2 = new List<int>();
    List<int> block2IdxList = new List<int>();

    for (int i = 0, max = layerEt.Block2Cnt; i < max; i++) {
      if (list.Count <= 0) { break; }
      block2IdxList.Add(list[0]);
      list.RemoveAt(0);
    }
    for (int i = 0, max = layerEt.Rock2Cnt; i < max; i++) {
      if (list.Count <= 0) { break; }
      rockBlockIdxList2.Add(list[0]);
      list.RemoveAt(0);
    }
    for (int i = 0, max = layerEt.Rock1Cnt; i < max; i++) {
      if (list.Count <= 0) { break; }
      rockBlockIdxList1.Add(list[0]);
      list.RemoveAt(0);
    }

    // Deeper layers are tinted darker and moved down 4 units per layer.
    Action<Transform> setLayerPosAct = (Transform tf) => { 
      if (tf == null) { return; }
      if (layerIdx == 1) {
        tf.GetComponent<SpriteRenderer>().color = new Color(0.9f, 0.9f, 0.9f);
        tf.LocalPositionY(tf.localPosition.y - 4f);
      } else if (layerIdx == 2) {
        tf.GetComponent<SpriteRenderer>().color = new Color(0.8f, 0.8f, 0.8f);
        tf.LocalPositionY(tf.localPosition.y - 8f);
      }
    };
    // Adds mirrored edge pieces at both ends of an odd row, using the same sorting order as that
    // row's blocks; the right piece sits at columns*32 - 10.
    Action<int> setSideAct = (int y) => {
      Transform ctl = CreateBlockSide(parentTf);
      var tRdr = ctl.GetComponent<SpriteRenderer>();
      tRdr.sortingOrder = 1200 + (100 * (2 - layerIdx)) + (yMax - y);
      tRdr.sortingLayerName = "ResearchDialog";
      tRdr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
      ctl.gameObject.name = string.Format("Side_{0}_L", y);
      ctl.localPosition = new Vector2(2f, y * ((BLOCK_SIZE.y - SIDE_H) * 0.5f) + 11f);
      setLayerPosAct(ctl);
      ctl.SetAsFirstSibling();
      ctl = CreateBlockSide(parentTf);
      tRdr = ctl.GetComponent<SpriteRenderer>();
      tRdr.sortingOrder = 1200 + (100 * (2 - layerIdx)) + (yMax - y);
      tRdr.sortingLayerName = "ResearchDialog";
      tRdr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
      ctl.gameObject.name = string.Format("Side_{0}_R", y);
      ctl.ScaleX( -1f);
      ctl.localPosition = new Vector2(blockArr.GetLength(0) * ((BLOCK_SIZE.x - MARGIN_SIZE.x) * 2f) - 10f, y * ((BLOCK_SIZE.y - SIDE_H) * 0.5f) + 11f);
      setLayerPosAct(ctl);
      ctl.SetAsFirstSibling();
    };
    int blockIdx = 0;
    for (int i1 = 0; i1 < yMax; i1++) {
      var isHalf = (i1 % 2 == 1);
      for (int i0 = 0; i0 < xMax; i0++) {
        // On odd rows the last column would reach past the row width, e.g. column 3 in a width of
        // 7 (7 < 8), so it is skipped.
        if (isHalf && length.x < (i0 + 1) * 2) { continue; }
        var id = BlockId.ID_1;
        if(rockBlockIdxList1.Contains(blockIdx)) {
          id = BlockId.ID_ROCK_1;
        } else if (rockBlockIdxList2.Contains(blockIdx)) {
          id = BlockId.ID_ROCK_2;        
        } else if (block2IdxList.Contains(blockIdx)) {
          id = BlockId.ID_2;
        }
        var blCtl = GameBlock.Create(id, layerIdx, this, parentTf);
        // Blocks below the front layer start paused.
        if (0 < blCtl.LayerIdx) { blCtl.Pause(); }
        // Front layers and lower rows draw on top; on layer 0 with 11 rows, row 0 is 1411 and row
        // 10 is 1401.
        blCtl.Renderer.sortingOrder = 1200 + (100 * (2 - layerIdx)) + (yMax - i1);
        blCtl.gameObject.name = string.Format("Block_{0}_{1}", i0, i1);
        blCtl.Renderer.sortingLayerName = SortingLayerName.ResearchDialog.ToString();
        blCtl.Renderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        // Example: cell (1,3) lands at x = 32 + 12 + 16 = 60 and y = 27 + 11 = 38, with z = 2 -
        // layer.
        Vector3 pos = new Vector3(i0 * ((BLOCK_SIZE.x - MARGIN_SIZE.x) * 2f), i1 * ((BLOCK_SIZE.y - SIDE_H) * 0.5f), 2 - layerIdx);
        pos.x += BLOCK_SIZE.x * 0.5f;
        pos.y += BLOCK_SIZE.y * 0.5f;
        if(isHalf) { pos.x += (BLOCK_SIZE.x - MARGIN_SIZE.x); }
        blCtl.transform.localPosition = pos;
        blCtl.transform.SetAsFirstSibling();
        setLayerPosAct(blCtl.transform);
        _blockList.Add(blCtl);
        blCtl.OnResearch += OnBlockResearch;
        blockArr[i0, i1] = blCtl;
        blCtl.x = i0;
        blCtl.y = i1;
        _groupSize.x = Mathf.Max(pos.x + BLOCK_SIZE.x * 0.5f, _groupSize.x);
        _groupSize.y = Mathf.Max(pos.y + BLOCK_SIZE.y * 0.5f, _groupSize.y);
        blockIdx++;
      }
      if (isSide && isHalf) { setSideAct(i1); }
    }
    // Links the six neighbours; even rows reach left (x-1) for the TL and BL links, while odd rows
    // reach right (x+1) for TR and BR, matching GetBlockIdx.
    for (int y = 0; y < blockArr.GetLength(1); y++) {
      for (int x = 0; x < blockArr.GetLength(0); x++) {
        var ctl = blockArr[x, y];
        if (ctl == null) { continue; }
        if (y + 2 < blockArr.GetLength(1)) { ctl.T = blockArr[x, y + 2]; }
        if (0 <= y - 2) { ctl.B = blockArr[x, y - 2]; }
        if (y % 2 == 0) {
          if (y + 1 < blockArr.GetLength(1)) {
            ctl.TR = blockArr[x, y + 1];
            if (0 <= x - 1) { ctl.TL = blockArr[x - 1, y + 1]; }
          }
          if (0 <= y - 1) {
            ctl.BR = blockArr[x, y - 1];
            if (0 <= x - 1) { ctl.BL = blockArr[x - 1, y - 1]; }
          }
        } else {
          if (y + 1 < blockArr.GetLength(1)) {
            if (x + 1 < blockArr.GetLength(0)) { ctl.TR = blockArr[x + 1, y + 1]; }
            ctl.TL = blockArr[x, y + 1];
          }
          if (0 <= y - 1) {
            if (x + 1 < blockArr.GetLength(0)) { ctl.BR = blockArr[x + 1, y - 1]; }
            ctl.BL = blockArr[x, y - 1];
          }
        }
      }
    }

    
  }
  /// <summary>
  /// Unsubscribes and removes every block and part, then destroys any remaining children of
  /// _container, such as layer parents, side pieces and items. GetComponentsInChildren includes the
  /// container itself, hence the skip.
  /// </summary>
  protected void RemoveBlocks() {
    while (0 < _blockList.Count) {
      var ctl = _blockList[0];
      if (ctl != null) {
        ctl.OnResearch -= OnBlockResearch;
        ctl.Remove();
      }
      _blockList.RemoveAt(0);
    }
    _block0Arr = null;
    _block1Arr = null;
    _block2Arr = null;
    while(0 < _partList.Count) {
      var ctl = _partList[0];
      if(ctl != null) { ctl.Remove(); }
      _partList.RemoveAt(0);
    }
    var tfs = _container.GetComponentsInChildren<Transform>(true);
    for (int i = 0; i < tfs.Length; i++) {
      if (tfs[i] == _container) { continue; }
      Destroy(tfs[i].gameObject);
    }
  }
  /// <summary>
  /// Picks the side prefab whose name matches the background's frame id; returns null when none
  /// matches.
  /// </summary>
  public Transform CreateBlockSide(Transform parent) {
    var list = GameResource.Instance.BlockSidePrefabList;
    var find = string.Format("GameBlockSide{0}", _bg.FrameId);
    for (int i = 0; i < list.Count; i++) {
      if (list[i].gameObject.name == find) {
        var obj = GameObject.Instantiate<GameObject>(list[i], parent);
        return obj.transform;
      }
    }
    return null;
  }
  /// <summary>
  /// The first three pieces fly centre, right and left; any further pieces pick right or left at
  /// random.
  /// </summary>
  public void ShowPieces(GameBlock ctl, int cnt, float rate = 1f) {
    for (int i = 0; i < cnt; i++) {
      var pCtl = GameBlockPiece.Create(_pieceContainer);
      pCtl.transform.position = ctl.transform.position;
      pCtl.Renderer.sortingLayerName = SortingLayerName.ResearchDialog.ToString();
      pCtl.Renderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
      pCtl.Renderer.sortingOrder = 2001;
      switch(i) {
      case 0: pCtl.Show(BlockPieceDirection.CENTER, rate); break;
      case 1: pCtl.Show(BlockPieceDirection.RIGHT, rate); break;
      case 2: pCtl.Show(BlockPieceDirection.LEFT, rate); break;
      default: pCtl.Show(Utils.GetRandomBool() ? BlockPieceDirection.RIGHT : BlockPieceDirection.LEFT, rate); break;
      }
    }
  }

  /// <summary>
  /// Cost is the tool cost times the rate, e.g. 2 * 2 = 4; with Count at 18 of 20, Count becomes
  /// 20. OwnToolData is read before ToolType is reset, so a machine's cost applies to this dig.
  /// </summary>
  public void RunDig(GameBlock ctl) {
    IsStart = true;
    int amount = OwnToolData.Target.Cost * (int)Rate;
    Count = Mathf.Min(Count + amount, CountTotal);
    if (ToolType != OwnToolType.DEFAULT) { RunMachine(ctl); }
    ToolType = OwnToolType.DEFAULT;
    _gaugeTw.Clear();
    _gauge.UpdateValue(CountLeft);
    if (amount != 0) {
      _gauge.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
      _gaugeTw = _gauge.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
    }
    OSManager.Instance.RunFeedback(FeedbackType.Light);
  }
  protected void RunEnd() {
    // Prevents a second EndGame once the result state is reached.
    if (Status == ResearchStatus.RESULT) { return; }
    if (CheckEnd()) {
      float delay = 0f;
      try {
        // When every fossil is found, uncollected money is gathered 0.3 s apart; with two coins
        // the end delay becomes 0.6 + 0.5 = 1.1 s. An exception is only logged, so the game still
        // ends.
        if (FossilCountTotal <= FossilCount) {
          for (int i = 0; i < _partList.Count; i++) {
            var ctl = _partList[i] as GameResearchMoney;
            if (ctl != null && !ctl.IsRelease) {
              delay += 0.3f;
              ctl.GetPartAndCatch(delay, true);
            }
          }
        }
      } catch (System.Exception e) {
        Debug.Log(e.ToString());
      }
      _status = ResearchStatus.RESULT;
      delay += 0.5f;
      EndGame(delay);
      GameReference.Instance.ResearchDialog.HideFooter();
      GameReference.Instance.ResearchDialog.HideReward();
    }
  }
  /// <summary>
  /// Asks each part whether this dig uncovered it, walking _partList from the end; the callback
  /// passed to GetPart files fossils into the first free box of their type and removes money from
  /// _partList. Counts, sounds and collection data are updated when GetPart returns true.
  /// </summary>
  protected void OnBlockResearch(GameBlock ctl) {
    var isExsisFossil = false;
    for (int i = _partList.Count - 1; 0 <= i; i--) {
      var tempCtl = _partList[i];
      if (tempCtl.GetPart(false, () => {
        if (tempCtl.Type == ResearchPartType.FOSSIL) {
          var fCtl = tempCtl as GameResearchFossilBase;
          var type = (fCtl is GameResearchFossilPiece) ? ResearchBoxType.PIECE : ResearchBoxType.FOSSIL;
          for (int i1 = 0; i1 < _getContainerList.Count; i1++) {
            var gCtl = _getContainerList[i1];
            if (!gCtl.IsGet && gCtl.Type == type) {
              gCtl.RunGet(fCtl);
              break;
            }
          }
        } else if(tempCtl.Type == ResearchPartType.MONEY) {
          var mCtl = tempCtl as GameResearchMoney;
          mCtl.RunCatch(GameReference.Instance.UI.MoneyGauge.CatchPosition);
          _partList.Remove(mCtl);
        }
      })) {
        if (tempCtl.Type == ResearchPartType.FOSSIL) {
          if (tempCtl is GameResearchFossil) {
            var fCtl = tempCtl as GameResearchFossil;
            // Completion is checked before and after adding the part, so the completion count
            // rises only on the dig that completes the fossil.
            var isComplete = fCtl.Data.Parent.IsComplete;
            fCtl.Data.Parent.AddPartCnt(fCtl.Data.Id, isCollection: true);
            if (!isComplete && fCtl.Data.Parent.IsComplete) {
              fCtl.Data.Parent.AddCompCnt(true);
            }
            FossilCount++;
            isExsisFossil = true;
          } else if (tempCtl is GameResearchFossilPiece) {
            var fCtl = tempCtl as GameResearchFossilPiece;
            DataManager.Instance.Collection.AddPieceCnt(fCtl.FossilId, _fossilId, true);
          }
          SoundManager.Instance.PlaySound(SoundType.FossilGet);
        } else if (tempCtl.Type == ResearchPartType.MONEY) {
          SoundManager.Instance.PlaySound(SoundType.MoneyGet);
        }
      }
    }
    if(isExsisFossil) { OSManager.Instance.RunFeedback(FeedbackType.Medium); }
    // The end check runs before OnResearch listeners are notified.
    RunEnd();
    OnResearch(ctl);
    GameReference.Instance.Tutorial.UpdateTutorial(6, (bool isSuccess) => {
      if(isSuccess) {
        _firstTw.Clear();
      }
    });
    // 実行中マシン時間は止まったままだと永遠に時間が経過しないので補正する
    DataManager.Instance.Game.ClearPauseTime();
  }
  /// <summary>
  /// When no whole fossil was placed, FossilCountTotal is 0, so the third test is already true.
  /// </summary>
  protected bool CheckEnd() {
    if (CountLeft <= 0) { return true; }
    if (IsCrushedAll) { return true; }
    if (FossilCountTotal <= FossilCount) { return true; }
    return false;
  }

  /// <summary>
  /// The balloon animates from CountTotal up to CountTotal + stamina; each update reaches
  /// OnUpdateBalloon, and IsItemRuning stays true until it finishes.
  /// </summary>
  public void RewardStamina(int stamina) {
    IsItemRuning = true;
    DOVirtual.DelayedCall(0.8f, () => {
      _addBalloon.RunShow(CountTotal, CountTotal + stamina, () => {
        IsItemRuning = false;
      });
    }, false);
  }
  protected void OnGaugeUpdate(GameGauge gauge) {
    _gaugeBgTw.Clear();
    // The value is rounded to a percentage, e.g. 6 of 20 gives 30, which counts as low because the
    // tests require more than 30.
    var per = Mathf.RoundToInt((float)_gauge.Value / (float)_gauge.ValueMax * 100f);
    _gaugeBgTw = _gauge.BgRdr.DOColor(GetGaugeBgColor(per), 0.2f);
    if (30 < per) {
      _gaugeMeterTw.Clear();
      _gaugeMeterTw = null;
      _gauge.MeterRdr.color = GetGaugeColor(per);
    } else {
      // In the low state the pulsing loop is started only once and kept until the percentage rises
      // above 30.
      if (_gaugeMeterTw != null) { return; }
      var clr1 = GetGaugeColor(per);
      var clr2 = Color.Lerp(clr1, Color.black, 0.3f);
      _gauge.MeterRdr.color = clr1;
      _gaugeMeterTw = DOTween.Sequence()
        .Append(_gauge.MeterRdr.DOColor(clr2, 0.7f).SetEase(Ease.Linear))
        .Append(_gauge.MeterRdr.DOColor(clr1, 0.7f).SetEase(Ease.Linear))
        .SetLoops(-1);
    }
  }
  protected Color GetGaugeColor(int per) {
    if (30 < per) { return Constants.CLR_LIFE_1; }
    return Constants.CLR_LIFE_0;
  }
  protected Color GetGaugeBgColor(int per) {
    if (30 < per) { return Color.white; }
    return new Color(75f/255f, 52f/255f, 52f/255f);
  }
  /// <summary>
  /// Raising CountTotal also raises the gauge maximum and the remaining amount shown.
  /// </summary>
  protected void OnUpdateBalloon(int value) {
    CountTotal = value;
    _gauge.ValueMax = CountTotal;
    _gauge.UpdateValue(CountLeft);
  }

  #region item

  /// <summary>
  /// ToolType is set at once, while the machine item appears only after the player fades out; the
  /// next RunDig then spends the machine's cost and calls RunMachine.
  /// </summary>
  public void OnUseMachine1() {
    IsItemRuning = true;
    ToolType = OwnToolType.MACHINE_1;
    _bg.FadeoutPlayer(() => {
      var ctl = GameDigMachineItem.Create(_container);
      _item = ctl;
      ctl.transform.localPosition = new Vector2(0f, _groupSize.y * 0.5f);
      ctl.Sorting.UpdateLayer(SortingLayerName.ResearchDialog, MaskInteraction.None);
      ctl.Sorting.AddOrder(20000);
      ctl.RunStart(() => {
        IsItemRuning = false;
      });
    });
  }
  protected void RunMachine(GameBlock block) {
    // Without an item, for example after OnUseMachine2, this returns at once, although the
    // machine's cost has already been applied.
    if (_item == null) { return; }
    IsItemRuning = true;
    _item.RunDig(block, _groupSize.x, () => {
      GameReference.Instance.ResearchDialog.ShowFooter();
      _bg.FadeinPlayer(null);
      IsItemRuning = false;
    });
    _item = null;
    SoundManager.Instance.PlaySound(SoundType.ItemOil);
  }
  /// <summary>
  /// Sets only the tool type, with no item, so RunMachine returns early for this machine.
  /// </summary>
  public void OnUseMachine2() {
    Debug.Log("重機2 を有効にしました。");
    ToolType = OwnToolType.MACHINE_2;
  }
  /// <summary>
  /// After 0.5 s, for each unreleased part that has a root block, the radar marks the part's own
  /// direction shape, plus a second pattern from exCtl, which links all six neighbours. That
  /// pattern is centred on the root or, for rolls 1 to 6, on one neighbour. Each part starts 0.1 s
  /// after the previous one.
  /// </summary>
  public void OnUseRadar() {
    IsItemRuning = true;
    IsRadarUsed = true;
    var ctl = GameDigRadarItem.Create(_container);
    ctl.transform.localPosition = _groupSize * 0.5f;
    ctl.Sorting.UpdateLayer(SortingLayerName.ResearchDialog, MaskInteraction.None);
    ctl.Sorting.AddOrder(20000);
    ctl.RunStart(() => {
      IsItemRuning = false;
    });
    DOVirtual.DelayedCall(0.5f, () => {
      System.Func<int, BlockDirection> create = (int exId) => {
        return BlockDirection.Create(0);
      };
      var exCtl = BlockDirection.Create(0);
      exCtl.T = create(1);
      exCtl.B = create(2);
      exCtl.TR = create(3);
      exCtl.BR = create(4);
      exCtl.TL = create(5);
      exCtl.BL = create(6);
      for (int i = 0; i < PartList.Count; i++) {
        var part = PartList[i];
        var dr = part.Direction;
        if (part.IsRelease || part.RootBlock == null) { continue; }
        var rootBl = part.RootBlock;
        var len = new Vector2Int(rootBl.x, rootBl.y);
        switch (Utils.GetRandom(1, 10)) {
        case 1: len = GetBlockIdx("T", len); break;
        case 2: len = GetBlockIdx("B", len); break;
        case 3: len = GetBlockIdx("TR", len); break;
        case 4: len = GetBlockIdx("BR", len); break;
        case 5: len = GetBlockIdx("TL", len); break;
        case 6: len = GetBlockIdx("BL", len); break;
        }
        float delay = i * 0.1f;
        RunRadar(dr, new Vector2Int(rootBl.x, rootBl.y), rootBl.LayerIdx, 3, delay);
        RunRadar(exCtl, len, rootBl.LayerIdx, 3, delay);
      }
      SoundManager.Instance.PlaySound(SoundType.ItemRadar);
    }, false);
  }
  /// <summary>
  /// Recurses through the direction tree, offsetting the cell with GetBlockIdx and adding 0.05 to
  /// 0.3 s per branch. At each cell it marks uncrushed blocks from this layer toward the front with
  /// falling levels, e.g. layer 2 with lv 3 gives 3, 2 and 1.
  /// </summary>
  protected void RunRadar(BlockDirection dr, Vector2Int length, int layerIdx, sbyte lv, float delay) {
    if (dr == null) { return; }
    System.Func<string, Vector2Int, Vector2Int> create = (string drStr, Vector2Int len) => {
      return GetBlockIdx(drStr, len);
    };
    RunRadar(dr.T, create("T", length), layerIdx, lv, delay + 0.05f);
    RunRadar(dr.B, create("B", length), layerIdx, lv, delay + 0.1f);
    RunRadar(dr.TR, create("TR", length), layerIdx, lv, delay + 0.15f);
    RunRadar(dr.BR, create("BR", length), layerIdx, lv, delay + 0.2f);
    RunRadar(dr.TL, create("TL", length), layerIdx, lv, delay + 0.25f);
    RunRadar(dr.BL, create("BL", length), layerIdx, lv, delay + 0.3f);
    sbyte childrenLv = lv;
    for (int i = layerIdx; 0 <= i; i--) {
      var ctl = GetBlock(length.x, length.y, i);
      if (ctl != null && !ctl.IsCrushedRaw) {
        ctl.RunRadar(childrenLv, delay, true);
      }
      childrenLv--;
    }
  }
  #endregion

  /// <summary>
  /// Toggles between single and double, saves the choice, and clears the info flag on the rate
  /// button.
  /// </summary>
  public void OnUpdateDamageRate() {
    var mng = DataManager.Instance;
    if (Rate == DamageRate.SINGLE) {
      _rate = DamageRate.DOBULE;
    } else {
      _rate = DamageRate.SINGLE;
    }
    mng.Player.DigRate.Value = _rate;
    mng.Player.DigRateInfoType.Value = InformationType.NONE;
    UpdateDamageRate();
  }
  /// <summary>
  /// Shows exactly one of the two power icons and passes the rate to the button and the gauge.
  /// </summary>
  protected void UpdateDamageRate() {
    var mng = DataManager.Instance;
    switch (Rate) {
    case DamageRate.DOBULE:
      _pow1Rdr.Hide();
      _pow2Rdr.Show();
      break;
    default:
      _pow1Rdr.Show();
      _pow2Rdr.Hide();
      break;
    }
    _powBtn.UpdateInfo(mng.Player.DigRateInfoType.Value);
    _gauge.UpdateDamageRate(Rate);
  }
}
