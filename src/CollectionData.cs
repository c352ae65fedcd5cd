using System.Collections.Generic;

/// <summary>
/// Collection book entry of one fossil: Target holds the collected totals (parts, completions,
/// plays, visitors, best ownership) and the specimen pieces found so far. Pieces: each found piece
/// adds the id of the fossil it was dug from to PieceTargetIdList; the entry is released (its map
/// point opens) once FossilMaster's piece count is reached. A fossil without pieces is released.
/// </summary>
public class CollectionData : InfoData, IRelationSave
{
	protected IntValue _targetId;
	protected StringValue _pieceTargetIdListStr;

	protected int _pieceCntMax = 0;
	protected int _piecePartId = -1;
	protected List<PieceDetailEntity> _pieceDetailEtList = new List<PieceDetailEntity>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected CollectionData(int fossilId, CollectionControlData parent)
	{
		Parent = parent;
		PieceTargetIdList = new List<int>();
		_targetId = IntValue.CreateData(fossilId, "TargetId", ref _dtCtl);
		_pieceTargetIdListStr = StringValue.CreateData(string.Empty, "PieceTargetIdList", ref _dtCtl);
		SetTarget(fossilId);
	}

	/// <summary>
	/// 親
	/// </summary>
	public CollectionControlData Parent { get; set; }

	/// <summary>
	/// Place in the collection list (the key of the entry).
	/// </summary>
	public new int Id
	{
		get { return base.Id; }
		set { base.Id = value; }
	}

	/// <summary>
	/// 図鑑の化石
	/// </summary>
	public FossilData Target { get; protected set; }

	/// <summary>
	/// 化石ID
	/// </summary>
	public int FossilId
	{
		get { return Target != null ? Target.Id : _targetId.Value; }
	}

	/// <summary>
	/// 欠片の発掘元の化石IDリスト（取得順）
	/// </summary>
	public List<int> PieceTargetIdList { get; protected set; }

	/// <summary>
	/// 欠片の数
	/// </summary>
	public int PieceCnt
	{
		get { return PieceTargetIdList.Count; }
	}

	/// <summary>
	/// 次の欠片のID (1 based)
	/// </summary>
	public int PieceIdNext
	{
		get { return PieceCnt + 1; }
	}

	/// <summary>
	/// 欠片が揃った時のパーツID (-1: none)
	/// </summary>
	public int PieceTargetPartId
	{
		get { return _piecePartId; }
	}

	/// <summary>
	/// 欠片の発掘元リスト
	/// </summary>
	public List<PieceDetailEntity> PieceDetailEtList
	{
		get { return _pieceDetailEtList; }
	}

	/// <summary>
	/// リリースフラグ（欠片が揃った）
	/// </summary>
	public override bool IsRelease
	{
		get { return _pieceCntMax <= PieceCnt; }
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static CollectionData Create(int fossilId, CollectionControlData parent)
	{
		CollectionData data = new CollectionData(fossilId, parent);
		return data;
	}

	/// <summary>
	/// Builds the target fossil and reads its piece setup.
	/// </summary>
	protected void SetTarget(int fossilId)
	{
		Target = FossilData.Create(fossilId);
		List<PieceDetailEntity> detailList;
		FossilMaster.GetPieceData(fossilId, out _pieceCntMax, out _piecePartId, out detailList);
		_pieceDetailEtList = detailList;
	}

	protected void UpdatePrefix()
	{
		InitRelationData(Parent.Prefix + "_list", Id);
	}

	/// <summary>
	/// The target is rebuilt from its saved id, then loads its totals under this entry's keys.
	/// </summary>
	public void RelationLoad(string fileName)
	{
		UpdatePrefix();
		_dtCtl.Load(fileName);
		SetTarget(_targetId.Value);
		if (Target != null) Target.OwnLoad(fileName, Prefix);
		LoadPieceList();
	}

	public void RelationLoad(ES2Reader reader)
	{
		UpdatePrefix();
		_dtCtl.Load(reader);
		SetTarget(_targetId.Value);
		if (Target != null) Target.OwnLoad(reader, Prefix);
		LoadPieceList();
	}

	public void RelationSave(string fileName)
	{
		UpdatePrefix();
		_targetId.Value = FossilId;
		_pieceTargetIdListStr.Value = string.Join(",", PieceTargetIdList);
		_dtCtl.Save(fileName);
		if (Target != null) Target.OwnSave(fileName, Prefix);
	}

	protected void LoadPieceList()
	{
		PieceTargetIdList.Clear();
		string[] spt = _pieceTargetIdListStr.Value.Split(',');
		for (int i = 0; i < spt.Length; i++)
		{
			int id;
			if (int.TryParse(spt[i], out id)) PieceTargetIdList.Add(id);
		}
	}
}
