using UnityEngine;

/// <summary>
/// The collection book: one CollectionData per fossil id, in the order first met. Entries are
/// saved under their place in the list; the museum's fossil list registers what it gets (Add) and
/// the dig and the visitors add to the totals here.
/// </summary>
public class CollectionControlData : ControlData<CollectionData>, ISave
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected CollectionControlData(int id) : base(id)
	{
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static CollectionControlData Create(int id)
	{
		CollectionControlData data = new CollectionControlData(id);
		data.InitData("collection", DataManager.PASS_KEY, id);
		return data;
	}

	/// <summary>
	/// 化石IDで取得（未登録ならnull）
	/// </summary>
	public CollectionData GetById(int fossilId)
	{
		for (int i = 0; i < List.Count; i++)
		{
			if (List[i].FossilId == fossilId) return List[i];
		}
		return null;
	}

	/// <summary>
	/// 登録（登録済みならそのデータ）
	/// </summary>
	public CollectionData Add(int fossilId, bool isUpdateIdx = true)
	{
		CollectionData data = GetById(fossilId);
		if (data != null) return data;

		data = CollectionData.Create(fossilId, this);
		if (data.Target == null) return null;
		List.Add(data);
		if (isUpdateIdx) UpdateIdx();
		OnUpdate(this);
		return data;
	}

	/// <summary>
	/// インデックス更新 (Id = place in the list)
	/// </summary>
	public void UpdateIdx()
	{
		for (int i = 0; i < List.Count; i++) { List[i].Id = i; }
	}

	/// <summary>
	/// 全パーツ取得数
	/// </summary>
	public int GetPartCntAll()
	{
		int cnt = 0;
		for (int i = 0; i < List.Count; i++) { if (List[i].Target != null) cnt += List[i].Target.PartCnt.Value; }
		return cnt;
	}

	/// <summary>
	/// 全完成数
	/// </summary>
	public int GetCompCntAll()
	{
		int cnt = 0;
		for (int i = 0; i < List.Count; i++) { if (List[i].Target != null) cnt += List[i].Target.CompCnt.Value; }
		return cnt;
	}

	/// <summary>
	/// パーツ取得
	/// </summary>
	public void AddPartCnt(int fossilId, int partId, bool isUpdate)
	{
		CollectionData data = Add(fossilId);
		if (data == null || data.Target == null) return;
		data.Target.AddPartCnt(partId, false);
		if (isUpdate) OnUpdateData();
	}

	/// <summary>
	/// 完成
	/// </summary>
	public void AddCompCnt(int fossilId, bool isUpdate)
	{
		CollectionData data = Add(fossilId);
		if (data == null || data.Target == null) return;
		data.Target.AddCompCnt(false);
		// The first completion that completes the whole book reserves the ending (GameUI.ShowEnding).
		if (data.Target.CompCnt.Value == 1 && IsCompAll()) DataManager.Instance.Game.IsReserveEnding.Value = true;
		if (isUpdate) OnUpdateData();
	}

	/// <summary>
	/// Every fossil of the book (the current ids of FossilId) completed at least once.
	/// </summary>
	protected bool IsCompAll()
	{
		foreach (FossilId id in System.Enum.GetValues(typeof(FossilId)))
		{
			if (FossilMaster.UpgradeId((int)id) != (int)id) continue;
			CollectionData data = GetById((int)id);
			if (data == null || data.Target.CompCnt.Value <= 0) return false;
		}
		return true;
	}

	/// <summary>
	/// 発掘: plays and blocks add up; the best ownership is kept.
	/// </summary>
	public void AddPlayCnt(int fossilId, int digCnt, int ownPercent, bool isUpdate)
	{
		CollectionData data = Add(fossilId);
		if (data == null || data.Target == null) return;
		data.Target.PlayCnt.Value++;
		data.Target.DigCnt.Value += digCnt;
		if (data.Target.OwnPercent.Value < ownPercent) data.Target.OwnPercent.Value = ownPercent;
		if (isUpdate) OnUpdateData();
	}

	/// <summary>
	/// 見学者
	/// </summary>
	public void AddVisitor(int fossilId, int visitor, bool isUpdate)
	{
		CollectionData data = Add(fossilId);
		if (data == null || data.Target == null) return;
		data.Target.AddVisitor(visitor, false);
		if (isUpdate) OnUpdateData();
	}

	/// <summary>
	/// 欠片取得: a piece of pieceFossilId dug from digFossilId (nothing once all are found).
	/// </summary>
	public void AddPieceCnt(int pieceFossilId, int digFossilId, bool isUpdate)
	{
		CollectionData data = Add(pieceFossilId);
		if (data == null || data.IsRelease) return;
		data.PieceTargetIdList.Add(digFossilId);
		if (isUpdate) OnUpdateData();
	}

	protected void OnUpdateData()
	{
		UpdateInfo();
		OnUpdate(this);
	}

	protected override void LoadInner(string fileName)
	{
		_dtCtl.Load(fileName);
		for (int i = 0; i < _listCnt.Value; i++)
		{
			CollectionData data = GetOrAddEntry(i);
			data.RelationLoad(fileName);
		}
		UpdateInfo();
		if (DataManager.IsDebug) Debug.Log("CollectionControlData: データを読み込みました。");
	}

	protected override void LoadInner(ES2Reader reader)
	{
		_dtCtl.Load(reader);
		for (int i = 0; i < _listCnt.Value; i++)
		{
			CollectionData data = GetOrAddEntry(i);
			data.RelationLoad(reader);
		}
		UpdateInfo();
	}

	/// <summary>
	/// Entry i of the list, made (empty) when the list is shorter.
	/// </summary>
	protected CollectionData GetOrAddEntry(int idx)
	{
		if (idx < List.Count)
		{
			List[idx].Id = idx;
			return List[idx];
		}
		CollectionData data = CollectionData.Create(0, this);
		List.Add(data);
		data.Id = idx;
		return data;
	}

	protected override void SaveInner(string fileName)
	{
		UpdateIdx();
		base.SaveInner(fileName);
	}
}
