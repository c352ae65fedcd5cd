/*
 * Shows fossil collection entries that hold pieces but are not yet released, each as a fossil
 * piece view in a sliding container, together with a percent gauge, hint rows and a player
 * animation. Show(isAnim) lists every such entry for browsing with next and previous buttons.
 * Show(targetPart, ...) shows one entry and drops a newly obtained part out of a box onto its
 * spot. When that part completes the fossil, the fossil flies to its map point. _list and _listIdx
 * are the shared state: UpdatePiece must create the current entry's view before UpdateView or the
 * navigation handlers read CurrentEt.Piece.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class GameStudyDialog : GameFrameDialog
{
	//==============================
    [Space (10f)]
    [SerializeField] protected Transform _contentsTf = default;
    [SerializeField] protected GameResultBox _box = default;

    [Space (10f)]
    [SerializeField] protected GameGauge _gauge = default;
    [SerializeField] protected ObjectBase    _uiContents = default;
    [SerializeField] protected Animator     _playerAnim = default;
    [SerializeField] protected Transform    _pieceContentsTf = default;

    [Space (10f)]
    [SerializeField] protected WorldButton _closeBtn = default;
    [SerializeField] protected WorldButton _nextBtn = default;
    [SerializeField] protected WorldButton _prevBtn = default;
    
    [Space (10f)]
    [SerializeField] protected SpriteRenderer _frameRdr = default;
    [SerializeField] protected WorldText _infoTxt = default;
    /// <summary>
    /// Hint rows are filled in order from the current entry's detail list; rows past its end are
    /// hidden.
    /// </summary>
    [SerializeField] protected List<GameStudyHint> _hintList = new List<GameStudyHint>();

    //==============================
    protected List<PieceSelectEntity> _list = new List<PieceSelectEntity>();
    /// <summary>
    /// Index into _list of the entry being shown. CurrentEt does not bounds-check it, so it must
    /// point at an existing entry.
    /// </summary>
    protected int _listIdx = default;

    protected Tween _uiContentsTw = default;
    /// <summary>
    /// Slide of _pieceContentsTf started by OnNext and OnPrev.
    /// </summary>
    protected Tween _pieceContentsTw = default;

	//==============================
    protected PieceSelectEntity CurrentEt => _list[_listIdx];
    /// <summary>
    /// Entry after the current one, or null at the end of the list; OnNext uses null to refuse the
    /// move.
    /// </summary>
    protected PieceSelectEntity NextEt
    {
        get
        {
            int idx = _listIdx + 1;
            if (idx < 0 || _list.Count <= idx)
            {
                return null;
            }
            return _list[idx];
        }
    }
    protected PieceSelectEntity PrevEt
    {
        get
        {
            int idx = _listIdx - 1;
            if (idx < 0 || _list.Count <= idx)
            {
                return null;
            }
            return _list[idx];
        }
    }

    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // The gauge runs to 100, and UpdateView feeds it the current piece's Percent.
        _gauge.ValueMax = 100;

        return true;
    }

    /// <summary>
    /// Uses the same condition Show(isAnim) uses to fill its list, so a true result means that Show
    /// will open the dialog rather than return early.
    /// </summary>
    public bool GetIsExists()
    {        
        DataManager dMgr = DataManager.Instance;
        for (int i = 0; i < dMgr.Collection.List.Count; i++)
        {
            CollectionData cData = dMgr.Collection.List[i];
            if (0 < cData.PieceCnt && cData.IsRelease == false)
            {
                return true;
            }
        }
        return false;
    }

    protected void ClearContents()
    {
        // GetComponentsInChildren includes the container itself, so it is skipped. Every
        // descendant is destroyed, including the piece views the old list entries referenced.
        Transform[] tfs = _pieceContentsTf.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < tfs.Length; i++)
        {
            if (tfs[i] == _pieceContentsTf) { continue; }
            UnityEngine.Object.Destroy(tfs[i].gameObject);
        }

        // Resets to the single-entry layout: navigation buttons hidden, container back at x 0 and
        // frame 180 wide. UpdateInfo widens the frame again when there are two or more entries.
        _list.Clear();

        _nextBtn.Hide(false);
        _prevBtn.Hide(false);
        _pieceContentsTf.LocalPositionX(0f);

        Vector2 frameSize = _frameRdr.size;
        frameSize.x = 180f;
        _frameRdr.size = frameSize;
    }

    public override void Show(bool isAnim)
    {
        DataManager dMgr = DataManager.Instance;

        // Browse mode uses a frame 250 tall with the close button visible.
        Vector2 frameSize = _frameRdr.size;
        frameSize.y = 250f;
        _frameRdr.size = frameSize;

        _closeBtn.Show(false);

        ClearContents();
        // Collects every entry that has pieces and is not released. If there are none, the method
        // returns before base.Show, so the dialog stays closed.
        for (int i = 0; i < dMgr.Collection.List.Count; i++)
        {
            CollectionData data = dMgr.Collection.List[i];
            if (!data.IsRelease && 0 < data.PieceCnt)
            {
                _list.Add(PieceSelectEntity.Create(data));
            }
        }

        if (_list.Count <= 0) { return; }

        base.Show(isAnim);

        _listIdx = 0;
        _gauge.UpdateValue(0, false);

        _box.Hide(false);

        // The fade-in animation plays first, and the research animation starts one second later.
        Mivera.Utils.Play(_playerAnim, "Study_FadeIn", 1f);
        DOVirtual.DelayedCall(1f, () =>
        {
            Mivera.Utils.Play(_playerAnim, "Study_Reseach", 1f);
        });

        // Only the first entry's view is created now; the others are built when navigated to.
        // Browse mode shows every collected part, so partCnt is the entry's full PieceCnt.
        UpdatePiece(_listIdx);
        CurrentEt.Piece.UpdateView(partCnt:CurrentEt.Data.PieceCnt, isAnim:false);

        UpdateView(isPrev:false, isAnim:true);
    }

    /// <summary>
    /// Opens the dialog without animation but keeps it out of sight, with the cover transparent and
    /// the frame moved down to y -640. It then runs the animated overload after delay seconds.
    /// </summary>
    public void Show(GameResearchFossilPiece targetPart, float delay, bool isAnim)
    {
        base.Show(false);

        Visible = false;
        if (_cover != null)
        {
            _cover.Renderer.Alpha(0f);
        }
        if (_frame != null)
        {
            _frame.transform.LocalPositionY(-640f);
        }
        DOVirtual.DelayedCall(delay, () =>
        {
            Show(targetPart, isAnim);
        });
    }

    /// <summary>
    /// Returns without showing when the fossil id has no collection entry. Otherwise the dialog is
    /// rebuilt around that one entry with a frame 220 tall, and the close button stays hidden until
    /// the sequence ends.
    /// </summary>
    public void Show(GameResearchFossilPiece targetPart, bool isAnim)
    {
        CollectionData cData = DataManager.Instance.Collection.GetById(targetPart.FossilId);
        if (cData == null) { return; }
        base.Show(isAnim);

        Visible = false;

        ClearContents();
        _list.Add(PieceSelectEntity.Create(cData));
        _listIdx = 0;
        _gauge.UpdateValue(value:0, isAnim:false);
        _infoTxt.Text = string.Empty;

        Vector2 frameSize = _frameRdr.size;
        frameSize.y = 220f;
        _frameRdr.size = frameSize;

        _closeBtn.Hide(false);

        if (targetPart != null)
        {
            Mivera.Utils.Play(_playerAnim, "Study_Standby", 1f);

            UpdatePiece(_listIdx);
            GameFossilPiece piece = CurrentEt.Piece;
            // The piece first shows the state before the new part; for example, PieceId 3 draws 2
            // parts. isPrev keeps the hint counts from including the new part.
            piece.UpdateView(partCnt:targetPart.PieceId - 1, isAnim:false);

            UpdateView(isPrev:true, isAnim:false);

            //ターゲットパーツを生成
            //put generated target part
            GameResearchFossilPiece cPart = GameResearchFossilPiece.Create(targetPart.Data, targetPart.PieceId, ResearchFossilStatus.RELEASE, null, _box.transform.parent);
            // The new part is spawned 12 units above the box, sorted above the piece views (1100
            // against 1000), and hidden until the box releases it.
            cPart.transform.localPosition = _box.transform.localPosition + new Vector3(0f, 12f, 0f);
            cPart.Sorting.UpdateLayer(SortingLayerName.StudyDialog, MaskInteraction.VisibleInsideMask);
            cPart.Sorting.AddOrder(1100);
            cPart.Hide(false);
            
            _box.Show(false);
            _box.InitCover();

            piece.Hide(false);
            DOVirtual.DelayedCall(ShowDuration + 0.2f, () =>
            {
                //パーツの生成位置の高さを取得
                //get target part genarated position height
                GameFossilPiecePart piecePart = piece.GetPart(cPart.PieceId);
                // The piece is briefly set to y 0, its resting height, so the world position where
                // the matching part will sit can be read. It is then raised to 60 so it can later
                // slide down into place, and the new part flies to the captured position.
                piece.transform.LocalPositionY(0f);
                Vector3 piecePartPos = piecePart.transform.position;
                piece.transform.LocalPositionY(60f);

                // After the part is released the box hides. 0.4 s later the part moves onto its
                // slot while the piece slides down over 0.5 s. One second after that, the piece
                // redraws with PieceId parts and the view updates with the new part counted.
                cPart.RunRelease(isAnim, () =>
                {
                    _box.Hide(true);
                    DOVirtual.DelayedCall(0.4f, () =>
                    {
                            cPart.RunOverlay(piecePartPos, 1f);
                            piece.Show(false);
                            piece.transform.DOLocalMoveY(0f, 0.5f).SetDelay(0.2f);
                            DOVirtual.DelayedCall(1f, () =>
                            {
                                piece.UpdateView(partCnt:targetPart.PieceId, isAnim:false);
                                UpdateView(isPrev:false, isAnim:true);

                                // A completed fossil keeps the close button hidden, because
                                // UpdateView goes on to fly it to the map and hide the dialog.
                                // Otherwise the frame grows back to 250 and the close button
                                // appears shortly after.
                                if (piece.IsComplete)
                                {
                                    Mivera.Utils.Play(_playerAnim, "Study_Finish", 1.5f);
                                    SoundManager.Instance.PlaySound(SoundType.FossilPieceComplete);
                                }
                                else
                                {
                                    frameSize.y = 250f;
                                    _frameRdr.DOSize(frameSize, 0.2f);
                                    DOVirtual.DelayedCall(0.12f, () =>
                                    {
                                        _closeBtn.Show(false);
                                    });
                                    Visible = true;
                                }
                            });
                    });

                    Mivera.Utils.Play(_playerAnim, "Study_FadeIn", 2f);
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        Mivera.Utils.Play(_playerAnim, "Study_Reseach", 1.5f);
                    });

                }); //ターゲットパーツリリース

                // The box release is started in the same step as the part's release, so the two
                // play together.
                _box.RunRelease(isAnim:true);
            }); //パーツ生成までのディレイ
        }
    }

    public override void Hide(bool isAnim)
    {
        Mivera.Utils.Stop(_playerAnim);

        base.Hide(isAnim);
    }

    /// <summary>
    /// Creates the view for entry etIdx only once; out-of-range indices and existing views are left
    /// alone. Each view sits at x = etIdx * 100 inside the container, so entry 2 is at 200. It is
    /// drawn in the study dialog layer inside the mask at order 1000.
    /// </summary>
    public void UpdatePiece(int etIdx)
    {
        if (etIdx < 0 || _list.Count <= etIdx)
        {
            return;
        }
        PieceSelectEntity et = _list[etIdx];
        if (et.Piece != null) { return; }
        et.Piece = GameFossilPiece.Create(et.Data.Target.Id, _pieceContentsTf);
        et.Piece.transform.LocalPositionX(etIdx * 100f);
        et.Piece.Sorting.UpdateLayer(SortingLayerName.StudyDialog, MaskInteraction.VisibleInsideMask);
        et.Piece.Sorting.AddOrder(1000);
    }

    public void UpdateView(bool isPrev, bool isAnim)
    {
        GameFossilPiece piece = CurrentEt.Piece;

        _gauge.UpdateValue(value:piece.Percent, isAnim:isAnim);

        UpdateInfo();
        UpdateHintView(isPrev, isAnim);

        // For a completed fossil, after 0.4 s the piece rises 16 units, lights up, and moves to
        // the overlay layer and transform so it is no longer clipped by the dialog's mask. 1.7 s
        // later it flies to its map point, or is removed when the map has no point for it, and the
        // dialog hides in both cases.
        if (piece.IsComplete)
        {
            DOVirtual.DelayedCall(0.4f, () =>
            {
                piece.transform
                    .DOLocalMoveY(16f, 1f)
                    .SetRelative();

                piece.Light.Show(true);
                piece.Sorting.UpdateLayer(SortingLayerName.Overlay, MaskInteraction.None);
                piece.transform.parent = GameReference.Instance.OverlayTf;

                DOVirtual.DelayedCall(1.7f, () =>
                {
                    GameMapDialog mapDialog = GameReference.Instance.MapDialog;
                    GameMapPoint point = mapDialog.GetPoint(CurrentEt.Data.Target.Id);
                    if (point != null)
                    {
                        mapDialog.UpdateMapById(point.MapId);

                        // The target is 8 units above the map point.
                        piece.RunOverlay(point.transform.position + new Vector3(0f, 8f, 0f), 1f);
                            
                        // Controllable is switched on only around the point's Show call, so the
                        // point is left with Controllable false after it appears.
                        point.Controllable = false;
                        mapDialog.Show(CurrentEt.Data.Target.StandType, mapId:point.MapId, isAnim:true, isControlable:false);
                        GameReference.Instance.SelectDialog.UpdateMenuContents();
                        DOVirtual.DelayedCall(0.6f, () =>
                        {
                            point.Controllable = true;
                            point.Show(StandType.TYPE_ALL, true, true, false);
                            point.Controllable = false;
                            SoundManager.Instance.PlaySound(SoundType.MapPointAppear);
                        });
                    }
                    else
                    {
                        piece.Remove();

                        Hide(true);
                    }

                    piece.Light.Hide(true);
                    Hide(true);
                });
            });
        }
    }

    protected void UpdateHintView(bool isPrev, bool isAnim)
    {
        CollectionData cData = CurrentEt.Data;

        //画像表示時にターゲットパーツを含まれていた場合に完成済みで判定間違いしないように除液
        //EXCEPT in that case if image included target part then it display complete and it gets false result by checking.
        int exceptTarget = isPrev ? cData.PieceTargetIdList[cData.PieceTargetIdList.Count - 1] : -1;

        for (int i = 0; i < _hintList.Count; i++)
        {
            GameStudyHint hint = _hintList[i];
            if (i < cData.PieceDetailEtList.Count)
            {
                PieceDetailEntity detailEt = cData.PieceDetailEtList[i];
                // The count is how many target ids equal this row's DigFossilId.
                int cnt = cData.PieceTargetIdList.Count(value => value == (int)detailEt.DigFossilId);
                if (exceptTarget == (int)detailEt.DigFossilId)
                {
                    cnt--;
                }
                hint.Show(false);
                hint.UpdateView(detailEt, cnt, isAnim);
            }
            else
            {
                hint.Hide(false);
            }
        }        
    }

    protected void UpdateInfo()
    {
        // With two or more entries, the buttons show and the text reads index + 1 over the count,
        // for example 2/3 for the second of three. The frame also widens to 240.
        if (2 <= _list.Count)
        {
            _nextBtn.Show(false);
            _prevBtn.Show(false);
            _infoTxt.Text = $"{_listIdx + 1}/{_list.Count}";

            Vector2 frameSize = _frameRdr.size;
            frameSize.x = 240f;
            _frameRdr.size = frameSize;
        }
        else
        {
            _infoTxt.Text = string.Empty;
        }
    }

    /// <summary>
    /// At the last entry the button only gets a beep sound status. Otherwise the index advances,
    /// the next view is created if needed and drawn with all its parts, and the container slides
    /// for 0.2 s to minus that view's x. For example, index 1 slides the container to -100, putting
    /// that view where the first one sat.
    /// </summary>
    public void OnNext(WorldButton btn)
    {
        if (NextEt == null)
        {
            btn.SoundStatus = ButtonSoundStatus.BEEP;
            return;
        }

        _pieceContentsTw.Clear(false);

        _listIdx++;

        UpdatePiece(_listIdx);
        CurrentEt.Piece.UpdateView(partCnt:CurrentEt.Data.PieceCnt, isAnim:false);

        UpdateView(isPrev:false, isAnim:true);

        _pieceContentsTw = _pieceContentsTf.DOLocalMoveX(-CurrentEt.Piece.transform.localPosition.x, 0.2f);
    }
    /// <summary>
    /// Steps back one entry the same way OnNext steps forward, beeping at the first entry.
    /// </summary>
    public void OnPrev(WorldButton btn)
    {
        if (PrevEt == null)
        {
            btn.SoundStatus = ButtonSoundStatus.BEEP;
            return;
        }

        _pieceContentsTw.Clear(false);

        _listIdx--;

        UpdatePiece(_listIdx);
        CurrentEt.Piece.UpdateView(partCnt:CurrentEt.Data.PieceCnt, isAnim:false);

        UpdateView(isPrev:false, isAnim:true);

        _pieceContentsTw = _pieceContentsTf.DOLocalMoveX(-CurrentEt.Piece.transform.localPosition.x, 0.2f);
    }

	//==============================
    public class PieceSelectEntity
    {
        public CollectionData Data;
        /// <summary>
        /// View for Data, null until UpdatePiece creates it; ClearContents destroys it.
        /// </summary>
        public GameFossilPiece Piece;

        /// <summary>
        /// Piece defaults to null, leaving its creation to UpdatePiece.
        /// </summary>
        public static PieceSelectEntity Create(CollectionData dt, GameFossilPiece piece = null)
        {
            return new PieceSelectEntity
            {
                Data = dt,
                Piece = piece
            };
        }
    }
}
