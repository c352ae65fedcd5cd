/// <summary>
/// The museums of the save (one, id 1) and the current one. Each museum is saved under
/// Prefix + "_list" + its id. A new museum gets its rooms (FloorData 1 to 6; 1 and 4 are the roots
/// of the two storeys) and its display slots (the DisplayMaster ids, room = id / 100).
/// </summary>
public class MuseumControlData : ControlData<MuseumData>, ISave
{
	/// <summary>
	/// Room ids (GameMuseumRoom.Id).
	/// </summary>
	protected static readonly int[] ROOM_ID_ARR = { 1, 2, 3, 4, 5, 6 };

	/// <summary>
	/// Display slots in list order (the order their saved entries follow).
	/// </summary>
	protected static readonly int[] DISPLAY_ID_ARR =
	{
		101, 102, 103, 104, 105, 106,
		201, 202, 203, 204, 205, 206,
		301, 302, 303, 304, 305,
		401, 402, 403, 404, 405,
		501, 502, 503, 504, 505,
		601, 602, 603, 604, 605,
	};

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected MuseumControlData(int id) : base(id)
	{
	}

	/// <summary>
	/// 現在のミュージアム
	/// </summary>
	public MuseumData Current
	{
		get { return 0 < List.Count ? List[0] : null; }
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static MuseumControlData Create(int id)
	{
		MuseumControlData data = new MuseumControlData(id);
		// The key root must be set before the museum builds its own from Prefix.
		data.InitData("museum", DataManager.PASS_KEY, id);
		MuseumData museum = MuseumData.Create(1, 1, data);
		InitMuseum(museum);
		data.List.Add(museum);
		return data;
	}

	/// <summary>
	/// Rooms and display slots of a new museum. Stand size by storey and side: room 1 holds TYPE_2,
	/// the side rooms 2 and 3 TYPE_3, the upper storey (4 to 6) TYPE_4.
	/// </summary>
	protected static void InitMuseum(MuseumData museum)
	{
		for (int i = 0; i < ROOM_ID_ARR.Length; i++)
		{
			int roomId = ROOM_ID_ARR[i];
			bool isRoot = roomId == (int)FloorId.FLOOR_1 || roomId == (int)FloorId.FLOOR_MAIN;
			museum.Floor.List.Add(FloorData.Create(roomId, isRoot, museum.Floor));
		}
		for (int i = 0; i < DISPLAY_ID_ARR.Length; i++)
		{
			int dispId = DISPLAY_ID_ARR[i];
			int roomId = dispId / 100;
			StandType type = StandType.TYPE_4;
			if (roomId == 1) type = StandType.TYPE_2;
			else if (roomId <= 3) type = StandType.TYPE_3;
			museum.AddDisplay(dispId, roomId, type);
		}
	}
}
