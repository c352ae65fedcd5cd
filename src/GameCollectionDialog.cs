/*
 * Shows a collection book dialog that pages through a fixed list of collection entries, one per
 * page. Show builds the page list, resets both page slots, and runs a timed sequence that raises
 * the book, opens the cover, slides the buttons in and then enables input. RunPrev and RunNext
 * move the current page's fossil and info into the "previous" slot through RunReady, draw the new
 * page with UpdateFossil and play a page-turn animation. OnPageEnded then removes the outgoing
 * fossil. A side panel shows a completion gauge and a counter, computed by UpdateInfo and slid in
 * and out by FadeinInfo and FadeoutInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

using Mivera;

public class GameCollectionDialog : GameDialog {
  /// <summary>
  /// Pairs a page's zero-based position with the collection data shown on it.
  /// </summary>
  protected class CollectionEntity {
    public int Idx;
    public CollectionData Data;
    public GameObject Fossil;

    public static CollectionEntity Create(int idx, CollectionData cllDt) {
      CollectionEntity ret
        = new CollectionEntity() {
          Idx = idx,
          Data = cllDt,
        };

      return ret;
    }
  }

  [SerializeField] protected ObjectBase _book;
  [SerializeField] protected Transform _fossilContents;
  [Space(10.0f)]
  [SerializeField] protected GameCollectionInfo _infoPrev;
  [SerializeField] protected ObjectRenderer _secretPrevRdr;
  /// <summary>
  /// Fossil of the page being turned away from; it stays visible under the turning page until
  /// OnPageEnded removes it.
  /// </summary>
  protected GameFossil _fossilPrev;
  [Space(5.0f)]
  [SerializeField] protected GameCollectionInfo _info;
  [SerializeField] protected ObjectRenderer _secretRdr;
  protected GameFossil _fossil;
  [Space(10.0f)]
  [SerializeField] protected WorldButton _prevBtn;
  [SerializeField] protected WorldButton _nextBtn;
  [SerializeField] protected WorldButton _closeBtn;
  [SerializeField] protected GameObject _compEffObj;
  [SerializeField] protected SpriteMask _pageMask;
  [Space(10.0f)]
  [SerializeField] protected ObjectAnimator _bgAnim;
  [SerializeField] protected ObjectAnimator _pageAnim;
  [Space(10.0f)]
  [SerializeField] protected ObjectBase _infoContents;
  [SerializeField] protected GameGauge _gauge;
  [SerializeField] public ScoreText _gaugeSubTxt;
  [SerializeField] protected WorldText _nameTxt;

  ////////////////////////////////////////////////////////////////
  // variable
  ////////////////////////////////////////////////////////////////
  protected List<CollectionEntity> _cllEtList = new List<CollectionEntity>();
  /// <summary>
  /// Index of the displayed page; -1 means no page is selected yet, and Current throws unless the
  /// index is between 0 and the list count minus one.
  /// </summary>
  protected int _cllEtIdx = -1;
  protected bool _isInfoVisible = true;
  protected bool _isControl;
  protected CollectionEntity Current {
    get { return _cllEtList[_cllEtIdx]; }
  }
  protected Tween _infoTw;

  ////////////////////////////////////////////////////////////////
  // initialize
  ////////////////////////////////////////////////////////////////
  public override bool Init() {
    if (base.Init() == false) { return false; }
    // OnDestroy removes this handler again, so every Init is expected to pair with a destroy.
    _pageAnim.OnEnded += OnPageEnded;
    return true;
  }
  protected void OnDestroy() {
    _pageAnim.OnEnded -= OnPageEnded;
  }
  /// <summary>
  /// Rebuilds the page list from scratch on every Show, in the fixed order below, giving 38 pages
  /// with Idx 0 to 37; a GetById result is stored as is, and UpdateFossil treats missing data as a
  /// secret page.
  /// </summary>
  protected void InitData() {
    var cllCtrlDt = DataManager.Instance.Collection;

    int idx = 0;
    _cllEtList.Clear();
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1201)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1202)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1203)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1204)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1205)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1206)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1207)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1208)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1209)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1210)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1211)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1212)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1213)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1214)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1215)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1216)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1217)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1301)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1302)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1303)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1304)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1305)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1306)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1307)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1308)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1309)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1310)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1311)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1312)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1401)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1402)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1403)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1404)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1405)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1406)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1407)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1408)));
    _cllEtList.Add(CollectionEntity.Create(idx++, cllCtrlDt.GetById(1409)));

  }

  ////////////////////////////////////////////////////////////////
  // show / hide
  ////////////////////////////////////////////////////////////////
  public override void Show(bool isAnim) {
    base.Show(isAnim);
    _isControl = true;

    InitData();
    _nameTxt.Text = Utils.Localize("T_COLLECTION");
    // The index is reset to -1 here and advanced to 0 further down, so the book always opens on
    // the first page.
    _cllEtIdx = -1;
    _pageMask.enabled = true;

    //page
    if (_fossil != null) { _fossil.Remove(); }
    _info.Hide(false);
    _secretRdr.Hide(false);

    if (_fossilPrev != null) { _fossilPrev.Remove(); }
    _infoPrev.Hide(false);
    _secretPrevRdr.Hide(false);

    // Input stays off until the opening sequence enables it, about one second after Show.
    _closeBtn.BtnControllable = false;
    _nextBtn.BtnControllable = false;
    _prevBtn.BtnControllable = false;
    _compEffObj.SetActive(false);

    // Start positions off screen; the tweens below slide each element in to its resting place.
    _closeBtn.transform.LocalPositionY(-480.0f);
    _nextBtn.transform.LocalPositionX(200.0f);
    _prevBtn.transform.LocalPositionX(-200.0f);
    _book.transform.localPosition = new Vector2(-62.0f, -480.0f);

    Mivera.Utils.Play(_bgAnim.Animator, "CoverOpen", 0.0f);

    _cllEtIdx++;
    UpdateFossil(Current);

    // Timeline: the book rises over 0.5 s and then settles at x 0 over another 0.5 s. At 0.5 s the
    // cover opens and the arrows slide in. At 1.0 s the first page turns and the buttons become
    // usable. The false argument keeps the delays on scaled time.
    float openSec = 0.5f;
    var seq = DOTween.Sequence();
    seq.Append(_book.transform.DOLocalMoveY(0.0f, 0.5f));
    seq.Append(_book.transform.DOLocalMove(new Vector2(0.0f, 0.0f), openSec));
    DOVirtual.DelayedCall(0.5f, () => {
      Mivera.Utils.Play(_bgAnim.Animator, "CoverOpen", 1.0f);
      _nextBtn.transform.DOLocalMoveX(100.0f, 0.5f);
      _prevBtn.transform.DOLocalMoveX(-100.0f, 0.5f);
      DOVirtual.DelayedCall(openSec, () => {
        Mivera.Utils.Play(_pageAnim.Animator, "TurnPageRight", 1.0f, 1.0f);
        _closeBtn.BtnControllable = true;
        _nextBtn.BtnControllable = true;
        _prevBtn.BtnControllable = true;
      }, false);
    }, false);
    _closeBtn.transform.DOLocalMoveY(-105.0f, 0.5f);

    // The gauge is reset and the panel is parked off screen at x 256 with no animation, so
    // UpdateInfo at 0.8 s can slide it in from there.
    InitInfoGauge();
    FadeoutInfo(false);
    DOVirtual.DelayedCall(0.8f, () => {
      UpdateInfo(isAnim);
    }, false);
  }

  public override void Hide(bool isAnim) {
    if (isAnim) {
      // Slide duration 0.5/1.5 ≈ 0.33 s, which uses the same 1.5 factor passed to the cover-close
      // animation.
      float time = 0.5f/1.5f;

      _pageMask.enabled = false;
      Mivera.Utils.Play(_bgAnim.Animator, "CoverClose", 1.5f);

      var seq = DOTween.Sequence();
      seq.Append(_book.transform.DOLocalMoveX(-62.0f, time));
      // The base dialog is hidden only after the book has slid back to x -62, and the book then
      // drops out of view over 0.3 s.
      seq.AppendCallback(() => {
        base.Hide(isAnim);
      });
      seq.Append(_book.transform.DOLocalMoveY(-480.0f, 0.3f));

      _closeBtn.BtnControllable = false;
      _nextBtn.BtnControllable = false;
      _prevBtn.BtnControllable = false;
      _closeBtn.transform.DOLocalMoveY(-480.0f, 0.5f);
      _nextBtn.transform.DOLocalMoveX(200.0f, 0.5f);
      _prevBtn.transform.DOLocalMoveX(-200.0f, 0.5f);
      FadeoutInfo(true);
    } else {
      base.Hide(isAnim);
    }

    _isControl = false;
  }

  ////////////////////////////////////////////////////////////////
  // game method
  ////////////////////////////////////////////////////////////////
  protected void UpdateFossil(CollectionEntity et) {
    // Draws one page into the current slot. A fossil is built only when the entry has a target
    // with an owned percentage above 0; otherwise the secret image is shown. It also refreshes the
    // info panel and the arrow states.
    CollectionData cllDt = et.Data;

    bool isSecret = false;

    _secretRdr.Hide(false);
    _compEffObj.SetActive(false);
    if (cllDt != null && cllDt.Target != null && 0 < cllDt.Target.OwnPercent.Value) {
      var fossil = GameFossil.CreateByCollection(cllDt.Target.Id, _fossilContents);
      _fossil = fossil;
      Vector3 pos = cllDt.Target.CollectionOffsetPosition;
      fossil.transform.localPosition = pos;

      if (cllDt.Target.IsComplete) {
        _compEffObj.SetActive(true);
      }

      // Moves every child sprite, inactive ones included, onto the dialog's sorting layer and
      // clips it to the page mask, so the fossil disappears with the page as it turns.
      var renderers = _fossil.GetComponentsInChildren<SpriteRenderer>(true);
      foreach (var rdr in renderers){
        rdr.sortingLayerName = SortingLayerName.CollectionDialog.ToString();
        rdr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
      }

      fossil.Direction = DisplayDirection.RIGHT;
      // The current fossil is sorted 2001 higher, while RunReady lifts the outgoing one by 1001,
      // so the new page draws above the old one during a turn.
      fossil.Sorting.AddOrder(2001);
    } else {
      isSecret = true;
    }

    if (isSecret) {
      _secretRdr.Show(false);
    } else {
      _secretRdr.Hide(false);
    }

    // A new page shows its info panel, so the next tap hides it again.
    _isInfoVisible = true;
    _info.Show(false);
    // Shows a one-based page number against the page count, for example Idx 4 of 38 pages appears
    // as 5 of 38.
    _info.UpdateView(_cllEtList.Count, et.Idx + 1, cllDt);

    UpdateBtn();
  }

  /// <summary>
  /// Slides the panel to x 56 over 0.2 s and then calls onComplete, or places it there at once. Any
  /// running panel tween is cleared first, so a fade-in cancels a fade-out that is still running.
  /// </summary>
  protected void FadeinInfo(bool isAnim, System.Action onComplete) {
    _infoTw.Clear();
    _infoContents.Show(false);

    if (isAnim) {
      if (_infoContents.Visible == false) {
        _infoContents.transform.LocalPositionX(56.0f);
      }
      _infoTw = _infoContents.transform.DOLocalMoveX(56.0f, 0.2f)
        .OnComplete(() => {
          if (onComplete != null) { onComplete(); }
        });
    } else {
      _infoContents.transform.LocalPositionX(56.0f);
      if (onComplete != null) { onComplete(); }
    }
  }

  /// <summary>
  /// Slides the panel to x 256 and hides it only when the slide completes, or does both at once
  /// when isAnim is false.
  /// </summary>
  protected void FadeoutInfo(bool isAnim) {
    _infoTw.Clear();
    if (isAnim) {
      _infoTw = _infoContents.transform.DOLocalMoveX(256.0f, 0.2f)
        .OnComplete(() => {
          _infoContents.Hide(false);
        });
    } else {
      _infoContents.transform.LocalPositionX(256.0f);
      _infoContents.Hide(false);
    }
  }

  protected void UpdateInfo(bool isAnim) {
    DataManager dt = DataManager.Instance;
    int cntMax = _cllEtList.Count;
    int cnt = 0;
    // Counts completed targets across the whole collection list held by DataManager, not only the
    // pages built by InitData.
    for (int i = 0; i < dt.Collection.List.Count; i++) {
      CollectionData cllDt = dt.Collection.List[i];
      if (cllDt.Target.IsComplete == true) {
        cnt++;
      }
    }
    // Rounds the percentage down, for example 19 complete of 38 gives 50 and the middle status
    // color, while 37 of 38 gives 97.
    int per = Mathf.FloorToInt(((float)cnt/(float)cntMax)*100);
    _gauge.MeterRdr.color = GetStatusColor(per);

    FadeinInfo(isAnim, () => {
      UpdateInfoGauge(per, isAnim);
    });

    // Counts the label up linearly from 0/38 to cnt/38 over 0.8 s, whatever the value of isAnim.
    DOVirtual
      .Float(0.0f, 1.0f, 0.8f, (float rate) => {
        _gaugeSubTxt.Text = string.Format("{0}/{1}", Mathf.FloorToInt(cnt*rate), cntMax);
      }).SetEase(Ease.Linear);
  }

  public void InitInfoGauge() {
    UpdateInfoGauge(0, false);
    _gaugeSubTxt.UpdateView(0.0f, false);
    _gaugeSubTxt.Text = string.Empty;
    _gaugeSubTxt.Color = Color.white;
  }

  /// <summary>
  /// 100 and above gives status 2, 50 to 99 gives status 1, and anything lower gives status 0.
  /// </summary>
  protected Color GetStatusColor(int per) {
    if (100 <= per){
      return Constants.CLR_STATUS_2;
    } else if (50 <= per){
      return Constants.CLR_STATUS_1;
    }
    return Constants.CLR_STATUS_0;
  }

  /// <summary>
  /// The meter color is set in the gauge's completion callback, so it changes only after the value
  /// update finishes, with a 0.5 s fade when animated.
  /// </summary>
  public void UpdateInfoGauge(int per, bool isAnim) {
    _gauge.UpdateValue(per, isAnim,
    () => {
      if (isAnim) {
        _gauge.MeterRdr.DOColor(GetStatusColor(per), 0.5f);
      } else {
        _gauge.MeterRdr.color = GetStatusColor(per);
      }
    });
  }

  /// <summary>
  /// Prev is disabled on page 0 and Next on the last index, which is 37 for the 38-page list.
  /// </summary>
  protected void UpdateBtn() {
    if (_cllEtIdx - 1 < 0) {
      _prevBtn.BtnEnable = false;
    } else {
      _prevBtn.BtnEnable = true;
    }

    if (_cllEtList.Count <= _cllEtIdx + 1) {
      _nextBtn.BtnEnable = false;
    } else {
      _nextBtn.BtnEnable = true;
    }
  }

  /// <summary>
  /// Must run before the index changes. It drops any older outgoing fossil, moves the current
  /// fossil into the previous slot and leaves the current slot empty for UpdateFossil. The previous
  /// info is first given null data and filled in only when a fossil existed. A secret page carries
  /// its secret image over instead.
  /// </summary>
  protected void RunReady() {
    if (_fossilPrev != null) { _fossilPrev.Remove(); }
    _fossilPrev = _fossil;
    _fossil = null;
    _secretPrevRdr.Hide(false);

    _infoPrev.UpdateView(_info.NumTotal, _info.Num, null);

    if (_fossilPrev != null) {
      _fossilPrev.Sorting.AddOrder(1001);
      _infoPrev.Show(false);
      _infoPrev.UpdateView(_info.NumTotal, _info.Num, _info.Data);
    }

    if (_secretRdr.Visible) {
      _secretPrevRdr.Show(false);
    }
  }

  /// <summary>
  /// RunReady must come before the index changes and UpdateFossil, because it copies the page still
  /// on display into the previous slot.
  /// </summary>
  public void RunPrev() {
    if (_cllEtIdx - 1 < 0) {
      return;
    }
    RunReady();
    _cllEtIdx--;
    UpdateFossil(Current);
    Mivera.Utils.Play(_pageAnim.Animator, "TurnPageLeft", 1.0f);
  }

  public void RunNext() {
    if (_cllEtList.Count <= _cllEtIdx + 1) {
      return;
    }
    RunReady();
    _cllEtIdx++;
    UpdateFossil(Current);
    Mivera.Utils.Play(_pageAnim.Animator, "TurnPageRight", 1.0f);
  }

  /// <summary>
  /// Runs when the page-turn animation ends, removing the fossil of the page that was turned away.
  /// </summary>
  public void OnPageEnded(ObjectAnimator anim) {
    if (_fossilPrev != null) { _fossilPrev.Remove(); }
  }

  /// <summary>
  /// Toggles the current and previous info panels together, and UpdateFossil resets the state to
  /// visible on every new page.
  /// </summary>
  public void OnTouch() {
    _isInfoVisible = !_isInfoVisible;
    if (_isInfoVisible){
      _info.Show(false);
      _infoPrev.Show(false);
    } else {
      _info.Hide(false);
      _infoPrev.Hide(false);
    }
  }


}
