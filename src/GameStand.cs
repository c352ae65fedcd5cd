using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stand under a GameDisplay: shows the built stand, blocks its tiles for walkers and offers
/// the relay cells where visitors stop and the cells the cleaner sweeps between. The tile lists
/// come from StandMaster, as offsets from the stand's own tile.
/// </summary>
public class GameStand : ObjectBase, ITilePart
{
    [SerializeField]
    protected ObjectRenderer _stand = null;
    [SerializeField]
    protected ObjectRenderer _pole = null;

    protected StandStatus _status;
    protected bool _orderEnable = true;
    protected GameTileControl _tile = null;

    protected List<Vector2Int> _wallTileList = new List<Vector2Int>();
    protected List<RelayEntity> _relayEtList = new List<RelayEntity>();
    protected List<Vector2Int> _cleanerTileList = new List<Vector2Int>();

    /// <summary>
    /// Raised when UpdateView sees the data's stand status change; Status is already the new one.
    /// </summary>
    public System.Action<GameStand> OnStatusUpdate = (ctl) => { };

    public DisplayData Data { get; protected set; }
    public GameDisplay Parent { get; protected set; }
    public StandStatus Status { get { return _status; } }
    public ObjectRenderer Stand { get { return _stand; } }
    public ObjectRenderer Pole { get { return _pole; } }
    public List<RelayEntity> RelayEtList { get { return _relayEtList; } }
    public List<Vector2Int> CleanerTileList { get { return _cleanerTileList; } }

    /// <summary>
    /// Cleared while the stand is being built or the camera moves onto it.
    /// </summary>
    public bool Controllable { get; set; } = true;

    /// <summary>
    /// Switches the museum draw-order update of every sprite under the stand.
    /// </summary>
    public bool OrderEnable
    {
        get { return _orderEnable; }
        set
        {
            _orderEnable = value;
            IMuseumOrder[] orderList = GetComponentsInChildren<IMuseumOrder>(true);
            for (int i = 0; i < orderList.Length; i++)
            {
                orderList[i].OrderEnable = value;
            }
        }
    }

    /// <summary>
    /// Only a stand inside a room writes tiles; a display shown in a dialog has no room.
    /// </summary>
    public bool TilePartEnable { get { return _tile != null; } }

    /// <summary>
    /// Can run again for new data, as GameDisplay.Init(int) re-initialises its display.
    /// </summary>
    public bool Init(DisplayData dt, GameDisplay parent)
    {
        Data = dt;
        Parent = parent;
        _isInit = false;

        return Init();
    }

    public override bool Init()
    {
        if (Parent == null) { return false; }
        if (!base.Init()) { return false; }

        UnregisterTilePart();
        if (Parent.JoinedRoom != null)
        {
            _tile = Parent.JoinedRoom.Tile;
            _tile.Register(this);
        }

        // The status at Init is taken as it is; only later changes raise OnStatusUpdate.
        if (Data != null)
        {
            _status = Data.StandStatus;
        }
        UpdateTileList();

        return true;
    }

    protected void OnDestroy()
    {
        UnregisterTilePart();
    }

    protected void UnregisterTilePart()
    {
        if (_tile != null)
        {
            _tile.UnRegister(this);
            _tile = null;
        }
    }

    public void UpdateView(bool isAnim)
    {
        if (Data == null) { return; }

        StandStatus status = Data.StandStatus;
        bool isStatusUpdate = _status != status;
        _status = status;

        UpdateTileList();

        // The stand and its pole stand only once it has been made.
        if (status == StandStatus.MADE || status == StandStatus.COMPLETE)
        {
            _stand.Show(isAnim);
            _pole.Show(isAnim);
        }
        else
        {
            _stand.Hide(isAnim);
            _pole.Hide(isAnim);
        }

        if (isStatusUpdate)
        {
            OnStatusUpdate(this);
        }
    }

    /// <summary>
    /// Rebuilds the wall, relay and cleaner cells around the stand's current tile. A relay cell
    /// that stays keeps its entity, so a visitor standing there keeps it.
    /// </summary>
    protected void UpdateTileList()
    {
        List<Vector2Int> wallList = new List<Vector2Int>();
        List<Vector2Int> relayList = new List<Vector2Int>();
        List<Vector2Int> cleanerList = new List<Vector2Int>();

        _wallTileList.Clear();
        _cleanerTileList.Clear();

        if (Data == null || _tile == null)
        {
            _relayEtList.Clear();
            return;
        }

        StandMaster.SetTileList(Data.StandType, _status, ref wallList, ref relayList);
        StandMaster.SetCleanerTileList(Data.StandType, ref cleanerList);

        Vector2Int origin = _tile.WorldToTilePos(transform.position);

        for (int i = 0; i < wallList.Count; i++)
        {
            _wallTileList.Add(origin + wallList[i]);
        }

        for (int i = 0; i < cleanerList.Count; i++)
        {
            _cleanerTileList.Add(origin + cleanerList[i]);
        }

        List<RelayEntity> relayEtList = new List<RelayEntity>();
        for (int i = 0; i < relayList.Count; i++)
        {
            Vector2Int cellPos = origin + relayList[i];
            RelayEntity et = _relayEtList.Find((target) => { return target.CellPosition == cellPos; });
            if (et == null)
            {
                // Cells left of the stand's own column are its left side.
                RelayDirection direction = relayList[i].x < 0 ? RelayDirection.LEFT : RelayDirection.RIGHT;
                et = RelayEntity.Create(cellPos, direction, Parent);
            }
            relayEtList.Add(et);
        }
        _relayEtList = relayEtList;
    }

    public void SetTilePart()
    {
        for (int i = 0; i < _wallTileList.Count; i++)
        {
            // Cells outside the grid are skipped.
            GameTile tile = _tile.GetTile(_wallTileList[i]);
            if (tile != null) { tile.IsWall = true; }
        }
    }

    /// <summary>
    /// A random free relay cell on the given side, else on the other side, else null. Bus
    /// visitors do not claim cells, so for them a taken cell counts as free.
    /// </summary>
    public RelayEntity GetRelayEtEmpty(RelayDirection direction, bool isBus)
    {
        List<RelayEntity> list = _relayEtList.FindAll((et) => { return (isBus || !et.IsPerson) && et.Direction == direction; });
        if (list.Count <= 0)
        {
            list = _relayEtList.FindAll((et) => { return isBus || !et.IsPerson; });
        }
        if (list.Count <= 0) { return null; }

        return list[Utils.GetRandom(0, list.Count - 1)];
    }
}
