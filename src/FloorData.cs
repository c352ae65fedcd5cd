using System.Collections.Generic;

/// <summary>
/// One room of the museum (id = GameMuseumRoom.Id): the coins left on its floor and whether it is
/// open. A room opens with its first display (the lowest display id in the room): while that one
/// is not made the room is closed, and a room without displays is open.
/// </summary>
public class FloorData : InfoData, IRelationSave
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected FloorData(int id, bool isRoot, ControlData<FloorData> parent)
	{
		Parent = parent;
		IsRoot = isRoot;
		InitRelationData(parent.Prefix + "_list", id);

		// 床のおカネ（MoneyEntityのCSVを"/"区切り）
		GoldListStr = StringValue.CreateData(string.Empty, "GoldListStr", ref _dtCtl);
	}

	/// <summary>
	/// 親
	/// </summary>
	public ControlData<FloorData> Parent { get; protected set; }

	/// <summary>
	/// The room where visitors enter its floor (stairs or entrance).
	/// </summary>
	public bool IsRoot { get; protected set; }

	/// <summary>
	/// 床のおカネ
	/// </summary>
	public StringValue GoldListStr { get; protected set; }

	/// <summary>
	/// The display with the lowest id in this room, or null.
	/// </summary>
	public DisplayData FirstDisplay
	{
		get
		{
			MuseumData museum = Parent.Parent as MuseumData;
			if (museum == null) return null;

			DisplayData result = null;
			List<DisplayData> list = museum.Display.List;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].RoomId != Id) continue;
				if (result == null || list[i].Id < result.Id) result = list[i];
			}
			return result;
		}
	}

	/// <summary>
	/// リリースフラグ
	/// </summary>
	public override bool IsRelease
	{
		get
		{
			DisplayData first = FirstDisplay;
			return first == null || first.IsRelease;
		}
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static FloorData Create(int id, bool isRoot, ControlData<FloorData> parent)
	{
		FloorData data = new FloorData(id, isRoot, parent);
		return data;
	}

	/// <summary>
	/// 表示物リスト取得 (same format as MuseumData.GetMoneyEtList)
	/// </summary>
	public List<MoneyEntity> GetMoneyEtList()
	{
		List<MoneyEntity> result = new List<MoneyEntity>();
		string[] spt = GoldListStr.Value.Split('/');
		for (int i = 0; i < spt.Length; i++)
		{
			if (spt[i].Length <= 0) continue;
			MoneyEntity etMoney = MoneyEntity.Create(spt[i]);
			if (etMoney != null) result.Add(etMoney);
		}
		return result;
	}

	public void RelationLoad(string fileName)
	{
		_dtCtl.Load(fileName);
	}

	public void RelationLoad(ES2Reader reader)
	{
		_dtCtl.Load(reader);
	}

	public void RelationSave(string fileName)
	{
		_dtCtl.Save(fileName);
	}
}
