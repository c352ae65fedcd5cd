/// <summary>
/// Level record of the cleaner of one room (ids 1 to 6, the room ids). Level 0 is not hired yet.
/// The cleaner is released (Level.Max above 0) while its room is open; see UpdateRelease.
/// </summary>
public class CleanerData : LevelData<CleanerData>
{
	/// <summary>
	/// Highest level; CleanerMaster prices levels 0 to 3.
	/// </summary>
	public const int LEVEL_MAX = 3;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected CleanerData(int id, int level, MuseumData parent) : base(level)
	{
		Parent = parent;
		InitRelationData(parent.Prefix + "_cleaner", id);

		Level.InitData("Level", ref _dtCtl);
		// Locked until UpdateRelease finds the room open.
		Level.Max = 0;
		Level.Value = level;

		CleanerMaster.SetData(this, level);
	}

	/// <summary>
	/// 親
	/// </summary>
	public MuseumData Parent { get; protected set; }

	/// <summary>
	/// 生成リレーション
	/// </summary>
	public static CleanerData CreateRelation(int id, int level, MuseumData parent)
	{
		CleanerData data = new CleanerData(id, level, parent);
		return data;
	}

	/// <summary>
	/// 次のレベルを生成
	/// </summary>
	protected override LevelData CreateNext(int level)
	{
		CleanerData data = CleanerData.CreateRelation(Id, level, Parent);
		data.Level.Max = Level.Max;
		return data;
	}

	/// <summary>
	/// 開放更新: released while the cleaner's room is open; isNew marks a fresh release NEW.
	/// </summary>
	public void UpdateRelease(bool isNew)
	{
		FloorData floor = Parent.GetFloor(Id);
		bool isRelease = floor != null && floor.IsRelease;
		if (isRelease && !IsRelease && isNew) { Info.Type = InformationType.NEW; }
		Level.Max = isRelease ? LEVEL_MAX : 0;
	}

	/// <summary>
	/// 読み込み（ミュージアムの下）
	/// </summary>
	public void RelationLoad()
	{
		// The saved level is read unclamped; UpdateRelease sets the real cap after the load.
		Level.Max = LEVEL_MAX;
		_dtCtl.Load(GetFileName(true));
		CleanerMaster.SetData(this, Level.Value);
	}

	/// <summary>
	/// 保存（ミュージアムの下）
	/// </summary>
	public void RelationSave()
	{
		_dtCtl.Save(GetFileName(true));
	}
}
