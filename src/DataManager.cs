using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Owner of the save data. Makes every record, registers the watched ones with Security, and loads
/// and saves them per DataType: BASE is the device (PlayerPrefs; ES2 files of an older save until
/// the first prefs save), CLOUD is one string of key/value pairs exchanged with the cloud.
/// </summary>
public class DataManager : Singleton<DataManager>
{
	/// <summary>
	/// Key handed to the records' InitData.
	/// </summary>
	public const string PASS_KEY = "YOUR_PASS_KEY";

	/// <summary>
	/// Load and save logs.
	/// </summary>
	public static bool IsDebug = false;

	/// <summary>
	/// Prefs key marking that this device's save is in PlayerPrefs.
	/// </summary>
	protected static readonly string KEY_PREFS_SAVE = DataValue.CombineKeys(Constants.DATA_FILE, "IsPrefsSave");

	protected bool _isPrefsSave = true;
	protected Dictionary<string, string> _cloudPrefs = new Dictionary<string, string>();
	protected List<ISave> _saveList = new List<ISave>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected DataManager()
	{
		SaveEnable = false;
		DataType = DataType.BASE;
		CreateData();
	}

	/// <summary>
	/// Whether the records read the prefs store (false: the ES2 files of an older save).
	/// </summary>
	public bool IsPrefsSave
	{
		get { return DataType == DataType.CLOUD || _isPrefsSave; }
	}

	/// <summary>
	/// Save does nothing while false.
	/// </summary>
	public bool SaveEnable { get; set; }

	/// <summary>
	/// The store EncPlayerPrefs works on.
	/// </summary>
	public DataType DataType { get; set; }

	/// <summary>
	/// The cloud store (key, value as text).
	/// </summary>
	internal Dictionary<string, string> CloudPrefs
	{
		get { return _cloudPrefs; }
	}

	public GameData Game { get; protected set; }
	public NetworkData Network { get; protected set; }
	public SecurityControlData Security { get; protected set; }
	public PlayerData Player { get; protected set; }
	public LongAmountData GoldAmount { get; protected set; }
	public TimeData PlayTime { get; protected set; }
	public TimeData RewardAdsTime { get; protected set; }
	public OwnControlData<ToolData> Tool { get; protected set; }
	public MuseumControlData Museum { get; protected set; }
	public CollectionControlData Collection { get; protected set; }

	/// <summary>
	/// Makes every record with its first values (a new game).
	/// </summary>
	protected void CreateData()
	{
		Game = new GameData();
		Network = new NetworkData();
		Security = SecurityControlData.Create();
		Player = PlayerData.Create(1, 1);
		GoldAmount = LongAmountData.Create(1);
		PlayTime = TimeData.Create(1);
		RewardAdsTime = TimeData.Create(2);

		Tool = OwnControlData<ToolData>.Create(1, "tool");
		Tool.OnCreateTarget = (targetId) => { return ToolData.Create(targetId, 1); };
		Tool.Add(OwnData<ToolData>.Create(ToolData.Create(1, 1)), false);
		Tool.Default = Tool.List[0];

		Collection = CollectionControlData.Create(1);
		Museum = MuseumControlData.Create(1);
		// Owning a fossil enters it in the collection.
		for (int i = 0; i < Museum.List.Count; i++) { Museum.List[i].Fossil.Collection = Collection; }

		Security.Add(1, Game);
		Security.Add(2, Network);
		Security.Add(3, Player);
		Security.Add(4, GoldAmount);
		Security.Add(5, PlayTime);
		Security.Add(6, RewardAdsTime);

		_saveList = new List<ISave>() { Game, Network, Player, GoldAmount, PlayTime, RewardAdsTime, Tool, Collection, Museum };
	}

	/// <summary>
	/// Builds new records and fills them from the store of the type. The security check runs after
	/// the records are read; then an older save is upgraded.
	/// </summary>
	public void Load(DataType type)
	{
		DataType = type;
		DataValueController.ClearLog();
		CreateData();

		// A device save that was never written to the prefs is an older save in ES2 files.
		_isPrefsSave = type == DataType.CLOUD
			|| EncPlayerPrefs.GetInt(KEY_PREFS_SAVE, 0) == 1
			|| !ES2.Exists(Game.GetFileName(false));

		for (int i = 0; i < _saveList.Count; i++) { _saveList[i].Load(); }
		// Play time counts from the start of this run, as GameUI.OnApplicationPause does on resume.
		PlayTime.UpdateLastTime();

		Security.Load();
		if (IsDebug) DataValueController.OutputLoadLog();
		if (Security.CheckHash == SecurityStatus.FALSE)
		{
			Debug.LogWarningFormat("DataManager: セキュリティ確認に失敗しました。(id: {0})", Security.LastLogId);
		}

		if (!Game.IsVer1_1_0.Value)
		{
			Upgrade1_1_0();
		}
		else
		{
			for (int i = 0; i < Museum.List.Count; i++) { Museum.List[i].LoadAfter(); }
		}
	}

	/// <summary>
	/// Writes every record to the store of the type (CLOUD: a new cloud copy); DataType is left as
	/// it was.
	/// </summary>
	public void Save(DataType type)
	{
		if (!SaveEnable) return;

		SyncData();

		DataType prevType = DataType;
		DataType = type;
		if (type == DataType.CLOUD) _cloudPrefs.Clear();
		DataValueController.ClearLog();

		for (int i = 0; i < _saveList.Count; i++) { _saveList[i].Save(); }
		Security.Save();
		if (IsDebug) DataValueController.OutputSaveLog();

		if (type == DataType.BASE)
		{
			EncPlayerPrefs.SetInt(KEY_PREFS_SAVE, 1);
			_isPrefsSave = true;
			PlayerPrefs.Save();
		}
		DataType = prevType;
	}

	/// <summary>
	/// The cloud copy written by Save(DataType.CLOUD), as one JSON object of key/value pairs.
	/// </summary>
	public string GetCloudJson()
	{
		return JsonConvert.SerializeObject(_cloudPrefs);
	}

	/// <summary>
	/// Takes a string of GetCloudJson as the cloud copy (read with DataType CLOUD / Load(CLOUD)).
	/// </summary>
	public void SetCloudJson(string json)
	{
		Dictionary<string, string> prefs = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
		_cloudPrefs = prefs != null ? prefs : new Dictionary<string, string>();
	}

	/// <summary>
	/// Copies the coins lying on each room of the museum on screen into its FloorData.
	/// </summary>
	public void SyncData()
	{
		GameReference gameRef = GameReference.Instance;
		if (gameRef == null || gameRef.Museum == null || gameRef.Museum.FloorList == null) return;

		List<GameMuseumRoom> rooms = gameRef.Museum.FloorList;
		for (int i = 0; i < rooms.Count; i++)
		{
			GameMuseumRoom room = rooms[i];
			if (room == null || room.Data == null || room.MoneyList == null) continue;

			string str = string.Empty;
			for (int j = 0; j < room.MoneyList.Count; j++)
			{
				GameMoney money = room.MoneyList[j];
				if (money == null || money.IsCatch || money.JoinedDisplay == null) continue;
				MoneyEntity et = MoneyEntity.Create(money.Gold, money.transform.localPosition, money.JoinedDisplay.DisplayId, money.Type);
				if (0 < str.Length) str += MoneyEntity.LINE_STR;
				str += et.GetCsvString();
			}
			room.Data.GoldListStr.Value = str;
		}
	}

	/// <summary>
	/// 1.1.0: display ids from 1.. to 101.., old fossil ids to the new ones (museum and collection).
	/// </summary>
	protected void Upgrade1_1_0()
	{
		for (int i = 0; i < Museum.List.Count; i++) { Museum.List[i].Upgrade1_1_0(); }
		for (int i = 0; i < Collection.List.Count; i++)
		{
			if (Collection.List[i].Target != null) Collection.List[i].Target.Upgrade1_1_0();
		}
		Game.IsVer1_1_0.Value = true;
	}

	/// <summary>
	/// 1.2.0: marks the save as moved to the 1.2.0 layout (floors and cleaners; the old coin list
	/// moves to the first floor when the museum loads).
	/// </summary>
	public void Upgrade1_2_0()
	{
		Game.IsVer1_2_0.Value = true;
	}
}
