/*
 * Holds a two-dimensional grid of tiles sized by _length and converts between world positions and
 * tile indices, using the unit size multiplied by the transform's lossy scale. Init builds a fresh
 * grid of non-wall tiles and stamps it with a new UpdateId from a counter shared by every
 * instance. Registered parts are kept in a list. UpdatePart rebuilds the grid first and then calls
 * SetTilePart on each enabled part, so parts always run against a newly built grid.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// タイル評価の制御
/// </summary>
public class GameTileControl : ObjectBase
{
    #region protected
    protected GameTile[,] _tileList;
    /// <summary>
    /// Static, so ids climb across all controllers together; NextUpdateId keeps it within 1 to
    /// 9999.
    /// </summary>
    protected static int _updateId = 0;
    #endregion // protected


    #region Serialize
    [SerializeField] public Vector2 _unitSize = new Vector2(1f, 1f);
    [SerializeField] protected Vector2Int _length = new Vector2Int(1, 1);
    #endregion


    #region
    protected List<ITilePart> _tilePartList = new List<ITilePart>();
    #endregion


    #region BaseAccessor
    public int UpdateId { get; protected set; }
    public Vector2 UnitSize
    {
        get
        {
            return _unitSize;
        }
    }
    public Vector2Int Length
    {
        get
        {
            // Reads the dimensions of the built array rather than _length, so it reflects the last
            // Init and needs Init to have run.
            return new Vector2Int(_tileList.GetLength(0), _tileList.GetLength(1));
        }
    }
    public GameTile[,] TileList
    {
        get
        {
            return _tileList;
        }
    }

    #endregion


    #region MonoBehaviour
    /// <summary>
    /// 初期化
    /// </summary>
    public override bool Init()
    {
        // 重複初期化
        if (!base.Init())
        {
            return false;
        }

        // 更新ID
        this.UpdateId = NextUpdateId();

        // リスト生成
        this._tileList = new GameTile[_length.x, _length.y];

        // タイル生成
        for (int i = 0; i < _length.x; ++i)
        {
            for (int k = 0; k < _length.y; ++k)
            {
                // 生成
                GameTile tile = GameTile.Create(i, k, false);

                // 登録
                this._tileList[i, k] = tile;
            }
        }

        return true;
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public bool Init(Vector2Int length, Vector2 unitSize)
    {
        // Clearing _isInit lets the base duplicate-init check pass, so this overload can rebuild
        // an already initialised grid with new dimensions.
        this._isInit = false;

        this._length = length;
        this._unitSize = unitSize;

        return this.Init();
    }
    #endregion



    #region Main
    /// <summary>
    /// 次の更新ID
    /// </summary>
    protected int NextUpdateId()
    {
        int id = _updateId + 1;
        // Example: after 9999 the next id is 10000, which wraps to 1, so ids never reach 0 or
        // 10000.
        if (10000 <= id)
        {
            id = 1;
        }
        _updateId = id;
        return id;
    }

    /// <summary>
    /// タイル取得
    /// </summary>
    public GameTile GetTile(Vector2Int idx)
    {
        // Null before Init; indices below zero or past the last column or row also return null
        // rather than throwing.
        if (_tileList == null)
        {
            return null;
        }

        // 引数が対応範囲外
        if (idx.x < 0 || _tileList.GetLength(0) - 1 < idx.x)
        {
            return null;
        }

        if (idx.y < 0 || _tileList.GetLength(1) - 1 < idx.y)
        {
            return null;
        }

        return _tileList[idx.x, idx.y];
    }
    public GameTile GetTile(int x, int y)
    {
        return GetTile(new Vector2Int(x, y));
    }

    /// <summary>
    /// ワールド座標をタイル座標へ変換
    /// </summary>
    public Vector2Int WorldToTilePos(Vector2 pos)
    {
        // Example: unit size (1,1) with lossy scale (2,2) gives a scaled unit of (2,2).
        Vector2 unitSize = UnitSize * (Vector2)this.transform.lossyScale;

        // The small epsilon nudges a point lying on a tile edge, or just short of it from float
        // error, into the higher tile. With the transform at the origin, point (4,2) gives about
        // (4.00001,2.00001), which floors over 2 to tile (2,1). The result is not clamped, so it
        // may lie outside the grid; GetTile returns null for such indices.
        var ofs = pos - (Vector2)this.transform.position + new Vector2(1e-5f, 1e-5f);

        // 変換
        return new Vector2Int(Mathf.FloorToInt(ofs.x / unitSize.x), Mathf.FloorToInt(ofs.y / unitSize.y));
    }

    /// <summary>
    /// タイル座標をワールド座標へ変換
    /// 矩形のタイルの中心
    /// </summary>
    public Vector2 TileToWorldPos(Vector2Int tilePos)
    {
        Vector2 unitSize = UnitSize * (Vector2)this.transform.lossyScale;

        // Adding 0.5 picks the tile centre. For tile (2,1) with a scaled unit of (2,2) this gives
        // (5,3) before the transform offset, which maps back to (2,1) through WorldToTilePos.
        Vector2 pos = new Vector2(unitSize.x * (tilePos.x + 0.5f), unitSize.y * (tilePos.y + 0.5f));

        // 変換
        return pos + (Vector2)this.transform.position;
    }

    /// <summary>
    /// タイルパーツを登録
    /// </summary>
    public void Register(ITilePart part)
    {
        // List allows duplicates, so a part registered twice has SetTilePart called twice;
        // UnRegister removes one occurrence.
        _tilePartList.Add(part);
    }
    /// <summary>
    /// タイルパーツを登録解除
    /// </summary>
    public void UnRegister(ITilePart part)
    {
        _tilePartList.Remove(part);
    }

    /// <summary>
    /// 全Partを更新
    /// </summary>
    public void UpdatePart()
    {
        // Rebuilding first gives a new UpdateId and resets every tile to non-wall before the
        // enabled parts run.
        this._isInit = false;
        this.Init();

        // タイルパーツを設定
        for (int i = 0; i < _tilePartList.Count; ++i)
        {
            ITilePart part = _tilePartList[i];

            // 無効
            if (!part.TilePartEnable)
            {
                continue;
            }

            part.SetTilePart();
        }
    }
    #endregion
}
