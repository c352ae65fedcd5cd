using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Result of a dig: every fossil part and piece found comes in a box; the row scrolls past (the
/// backgrounds follow) and each box opens in turn. Closing it closes the dig, and a found piece
/// goes on to the study dialog.
/// </summary>
public class GameResultDialog : GameDialog
{
    /// <summary>
    /// Distance between two boxes, and the time each box stays in front after opening.
    /// </summary>
    protected const float BOX_SPACE_X = 72f;
    protected const float BOX_OPEN_SEC = 0.8f;
    protected const float SCROLL_SEC = 0.3f;

    [Space(10)]
    [SerializeField] protected Transform _boxContainer;
    [SerializeField] protected List<GameResultBg> _bgList = new List<GameResultBg>();
    [SerializeField] protected WorldButton _closeBtn;

    protected List<GameResultBox> _boxList = new List<GameResultBox>();
    /// <summary>
    /// First piece found; it is handed to the study dialog on close.
    /// </summary>
    protected GameResearchFossilPiece _piece;
    protected Sequence _seq;
    protected bool _isControl;

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_seq);
    }

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        _isControl = true;
        ClearBoxes();

        List<GameResearchPartBase> partList = GameReference.Instance.ResearchDialog.BlockGroup.PartList;
        for (int i = 0; i < partList.Count; i++)
        {
            GameResearchFossilBase fossil = partList[i] as GameResearchFossilBase;
            // Only what was dug up; coins went to the gold when caught.
            if (fossil == null || !fossil.IsRelease) { continue; }
            AddBox(fossil);
        }

        _closeBtn.Hide(false);
        UpdateDistance(0f);
        RunOpen(isAnim);
    }

    public override void Hide(bool isAnim)
    {
        DOTweenEx.Clear(_seq);
        _seq = null;

        bool isControl = _isControl;
        _isControl = false;
        base.Hide(isAnim);

        if (!isControl) { return; }

        // The dig closes with the result, and the museum music comes back.
        GameReference gameRef = GameReference.Instance;
        gameRef.Game.OnResearchClose();
        SoundManager.Instance.FadeoutBgm(0.5f, () =>
        {
            SoundManager.Instance.PlayBgm(BgmType.Game);
        });

        if (_piece != null)
        {
            gameRef.StudyDialog.Show(_piece, HideDuration, true);
            _piece = null;
        }
    }

    /// <summary>
    /// Puts a copy of the found fossil, shut in a box, at the end of the row.
    /// </summary>
    protected void AddBox(GameResearchFossilBase fossil)
    {
        GameResearchFossilBase copy = null;
        GameResearchFossilPiece piece = fossil as GameResearchFossilPiece;
        if (piece != null)
        {
            copy = GameResearchFossilPiece.Create(piece.Data, piece.PieceId, ResearchFossilStatus.RELEASE, null, _boxContainer);
            if (_piece == null) { _piece = piece; }
        }
        else
        {
            GameResearchFossil part = fossil as GameResearchFossil;
            if (part == null) { return; }
            copy = GameResearchFossil.Create(part.Data, ResearchFossilStatus.RELEASE, null, _boxContainer);
        }

        GameResultBox box = GameResultBox.Create(copy, _boxContainer);
        box.transform.localPosition = new Vector3(_boxList.Count * BOX_SPACE_X, 0f, 0f);
        copy.transform.parent = box.transform;
        copy.transform.localPosition = Vector3.zero;
        copy.Hide(false);

        SpriteRenderer[] rdrArr = box.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < rdrArr.Length; i++)
        {
            rdrArr[i].sortingLayerName = Constants.LYR_RESULT_DIALOG;
        }

        box.Show(false);
        box.InitCover();
        _boxList.Add(box);
    }

    /// <summary>
    /// Opens the boxes one after another, scrolling each to the front; the close button comes last.
    /// </summary>
    protected void RunOpen(bool isAnim)
    {
        DOTweenEx.Clear(_seq);
        _seq = null;

        if (!isAnim)
        {
            for (int i = 0; i < _boxList.Count; i++)
            {
                OpenBox(i, false);
            }
            _closeBtn.Show(false);
            return;
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(ShowDuration);
        for (int i = 0; i < _boxList.Count; i++)
        {
            int idx = i;
            if (0 < idx)
            {
                seq.Append(DOVirtual.Float((idx - 1) * BOX_SPACE_X, idx * BOX_SPACE_X, SCROLL_SEC, (distance) =>
                {
                    UpdateDistance(distance);
                }).SetEase(Ease.Linear));
            }
            seq.AppendCallback(() =>
            {
                OpenBox(idx, true);
            });
            seq.AppendInterval(BOX_OPEN_SEC);
        }
        seq.OnComplete(() =>
        {
            _seq = null;
            _closeBtn.Show(true);
        });
        _seq = seq;
    }

    protected void OpenBox(int idx, bool isAnim)
    {
        GameResultBox box = _boxList[idx];
        box.RunRelease(isAnim);

        GameResearchFossilBase fossil = box.Fossil;
        fossil.Show(false);
        GameResearchFossilPiece piece = fossil as GameResearchFossilPiece;
        if (piece != null) { piece.RunRelease(isAnim, () => { }); }
        else { fossil.RunRelease(isAnim, () => { }); }
    }

    /// <summary>
    /// Scrolls the row so the box at distance is in front; the backgrounds scroll along.
    /// </summary>
    protected void UpdateDistance(float distance)
    {
        _boxContainer.LocalPositionX(-distance);
        for (int i = 0; i < _bgList.Count; i++)
        {
            _bgList[i].UpdateView(distance);
        }
    }

    protected void ClearBoxes()
    {
        for (int i = 0; i < _boxList.Count; i++)
        {
            _boxList[i].Remove();
        }
        _boxList.Clear();
        _piece = null;
    }
}
