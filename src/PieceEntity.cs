/*
 * Data classes for fossil pieces, plus StagePieceEntity, which decides from a shuffled 20-slot
 * pool whether a piece appears on each attempt. Setting PiecePercent rebuilds the pool. AppearNext
 * first checks collection state through DataManager and only then draws the next slot, reshuffling
 * once the pool is used up.
 */
using System.Collections.Generic;
using System.Linq;

public class PieceEntity
{
    public int PiecePartId = -1;
    public int PieceCntMax;
    public List<PieceDetailEntity> DetailList;
    public List<StagePieceEntity> DigList;

    /// <summary>
    /// Use Create rather than a bare constructor so both lists start non-null; PiecePartId stays -1
    /// until set.
    /// </summary>
    public static PieceEntity Create()
    {
        return new PieceEntity
        {
            DetailList = new List<PieceDetailEntity>(),
            DigList = new List<StagePieceEntity>()
        };
    }
}

public class PieceDetailEntity
{
    public FossilId DigFossilId;
    public int DigCntMax;

    public static PieceDetailEntity Create(FossilId fossilId, int cntMax)
    {
        return new PieceDetailEntity
        {
            DigFossilId = fossilId,
            DigCntMax = cntMax,
        };
    }
}

public class StagePieceEntity
{
    public int PieceFossilId;
    private int _piecePercent = -1;
    public int PieceCntMax = -1;
    public int DigFossilId;
    public int DigOwnPercentLower;
    public System.Action OnWillAppear;

    public int PiecePercent
    {
        get => _piecePercent;
        // Assigning the current value again returns early, keeping the pool order and draw
        // position. Any change rebuilds the pool with round(percent / 5) true slots out of 20: 37
        // gives 7.4, so 7 of 20. A value of 100 or more makes all slots true, and 0 or less makes
        // all false.
        set
        {
            if (_piecePercent == value)
            {
                return;
            }

            _piecePercent = value;

            _appearList.Clear();

            // パーセントで確率設定。1つ5%として計算する
            var r = (UnityEngine.Mathf.RoundToInt((float)_piecePercent / 5.0f));
            for (int i = 0; i < 20; i++)
            {
                if (i < r)
                {
                    _appearList.Add(true);
                }
                else
                {
                    _appearList.Add(false);
                }
            }

            _appearList.Shuffle();
            // Reset to -1 so the next successful AppearNext increments to slot 0 of the new order.
            _appearIdx = -1;
        }
    }

    protected List<bool> _appearList = new List<bool>();
    protected int _appearIdx = -1;

    /// <summary>
    /// Object initializers run after field initializers, so _appearList already exists when
    /// PiecePercent is assigned here.
    /// </summary>
    public static StagePieceEntity Create(int pieceFossilId, int piecePercent, int pieceCntMax, int digFossilId, int digOwnPercentLower)
    {
        return new StagePieceEntity
        {
            PieceFossilId = pieceFossilId,
            PiecePercent = piecePercent,
            PieceCntMax = pieceCntMax,
            DigFossilId = digFossilId,
            DigOwnPercentLower = digOwnPercentLower,
        };
    }

    public bool AppearNext()
    {
        // OnWillAppear fires before any check, so it runs even when the call returns false.
        OnWillAppear?.Invoke();

        var cltPiece = DataManager.Instance.Collection.GetById(PieceFossilId);
        if (cltPiece == null)
        {
            cltPiece = DataManager.Instance.Collection.Add(PieceFossilId, true);
        }

        if (cltPiece.IsRelease)
        {
            return false;
        }

        var cltDig = DataManager.Instance.Collection.GetById(DigFossilId);
        // A threshold of 0 or less skips this check. Otherwise the dig fossil must already be in
        // the collection with OwnPercent at least the threshold.
        if (0 < DigOwnPercentLower)
        {
            if (cltDig == null)
            {
                return false;
            }

            if (cltDig.Target.OwnPercent.Value < DigOwnPercentLower)
            {
                return false;
            }
        }

        // A negative PieceCntMax, including the default -1, disables the cap. Otherwise the call
        // refuses once DigFossilId appears PieceCntMax times in the piece's target list.
        if (0 <= PieceCntMax)
        {
            var cnt = cltPiece.PieceTargetIdList.Count(value => value == DigFossilId);
            if (PieceCntMax <= cnt)
            {
                return false;
            }
        }

        // The index advances only after every check passes, so refusals use up no slots, and each
        // full pass of 20 draws returns true exactly as many times as the pool holds true slots.
        _appearIdx++;

        if (_appearList.Count <= _appearIdx)
        {
            _appearIdx = 0;
            _appearList.Shuffle();
        }

        return _appearList[_appearIdx];
    }
}
