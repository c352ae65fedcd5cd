/// <summary>
/// A display slot of the museum: its room, stand type and price, whether its stand is made, and
/// the owned fossil shown on it. Saved under its place in the display list (the id is saved with
/// it, so ids of an older save come back and can be upgraded); the fossil is saved as its own id
/// in the museum's fossil list.
/// </summary>
public class DisplayData : InfoData, IRelationSave
{
	protected IntValue _id;
	protected BoolValue _isRelease;
	protected IntValue _ownId;

	/// <summary>
	/// Made during this run (MADE until the next load).
	/// </summary>
	protected bool _isMade = false;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected DisplayData(int dispId, int floorId, StandType type, ControlData<DisplayData> parent)
	{
		Parent = parent;
		base.Id = dispId;
		RoomId = floorId;
		StandType = type;
		Own = null;

		_id = IntValue.CreateData(dispId, "Id", ref _dtCtl);
		_isRelease = BoolValue.CreateData(false, "IsRelease", ref _dtCtl);
		_ownId = IntValue.CreateData(-1, "OwnId", ref _dtCtl);
	}

	/// <summary>
	/// 親
	/// </summary>
	public ControlData<DisplayData> Parent { get; protected set; }

	/// <summary>
	/// 陳列ID (101..605; older saves used 1..6)
	/// </summary>
	public new int Id
	{
		get { return base.Id; }
		set { base.Id = value; }
	}

	/// <summary>
	/// 部屋ID
	/// </summary>
	public int RoomId { get; protected set; }

	/// <summary>
	/// Number of the display within its room (101 -> 1).
	/// </summary>
	public int Serial
	{
		get { return Id % 100; }
	}

	/// <summary>
	/// スタンドの種類
	/// </summary>
	public StandType StandType { get; protected set; }

	/// <summary>
	/// スタンドの価格（DisplayMaster）
	/// </summary>
	public LevelAmount StandAmount { get; set; }

	/// <summary>
	/// 向き（DisplayMaster）
	/// </summary>
	public DisplayDirection Direction { get; set; }

	/// <summary>
	/// 展示している化石
	/// </summary>
	public OwnData<FossilData> Own { get; set; }

	/// <summary>
	/// スタンドを作成済みか
	/// </summary>
	public override bool IsRelease
	{
		get { return _isRelease.Value; }
	}

	/// <summary>
	/// Made: MADE when made during this run (the stand shows it and the map opens its dig points),
	/// COMPLETE otherwise. Not made: RUBBLE for the first display of a closed room, NON_BUILD for
	/// the others of a closed room, IS_EMPTY in an open room.
	/// </summary>
	public StandStatus StandStatus
	{
		get
		{
			if (IsRelease) return _isMade ? StandStatus.MADE : StandStatus.COMPLETE;
			MuseumData museum = Museum;
			FloorData floor = museum != null ? museum.GetFloor(RoomId) : null;
			if (floor != null && !floor.IsRelease)
			{
				return floor.FirstDisplay == this ? StandStatus.RUBBLE : StandStatus.NON_BUILD;
			}
			return StandStatus.IS_EMPTY;
		}
	}

	/// <summary>
	/// 所属ミュージアム
	/// </summary>
	protected MuseumData Museum
	{
		get { return Parent != null ? Parent.Parent as MuseumData : null; }
	}

	/// <summary>
	/// 生成. The stand that costs nothing (the first one) stands from the start.
	/// </summary>
	public static DisplayData Create(int dispId, int floorId, StandType type, ControlData<DisplayData> parent)
	{
		DisplayData data = new DisplayData(dispId, floorId, type, parent);
		DisplayMaster.SetData(data);
		if (data.StandAmount.Gold <= 0) { data._isRelease.Value = true; }
		return data;
	}

	/// <summary>
	/// スタンドを作る
	/// </summary>
	public void MakeStand()
	{
		if (IsRelease) return;
		_isRelease.Value = true;
		_isMade = true;
		OnUpdate(this);
	}

	/// <summary>
	/// Keys go under the place in the list, not the id (an upgrade changes ids).
	/// </summary>
	protected void UpdatePrefix()
	{
		int idx = Parent.List.IndexOf(this);
		SetPrefix(DataValue.CombineKeys(Parent.Prefix, "list", idx.ToString()), false);
	}

	public void RelationLoad(string fileName)
	{
		UpdatePrefix();
		_dtCtl.Load(fileName);
		RelationLoadInner();
	}

	public void RelationLoad(ES2Reader reader)
	{
		UpdatePrefix();
		_dtCtl.Load(reader);
		RelationLoadInner();
	}

	/// <summary>
	/// Takes the saved id and finds the shown fossil (the fossil list loads before the displays).
	/// </summary>
	protected void RelationLoadInner()
	{
		Id = _id.Value;
		DisplayMaster.SetData(this);
		MuseumData museum = Museum;
		Own = (museum != null && 0 <= _ownId.Value) ? museum.Fossil.GetOwn(_ownId.Value) : null;
	}

	public void RelationSave(string fileName)
	{
		UpdatePrefix();
		_id.Value = Id;
		// The fossil list saves first and renumbers its entries, so Own.Id is its saved place.
		MuseumData museum = Museum;
		bool isOwn = Own != null && museum != null && museum.Fossil.List.Contains(Own);
		_ownId.Value = isOwn ? Own.Id : -1;
		_dtCtl.Save(fileName);
	}
}
