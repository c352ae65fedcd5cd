/*
 * Holds one fossil's static setup and its saved progress. SetData fills the display settings, the
 * stage and a fresh list of numbered parts. The counters made in the constructor are registered
 * with _dtCtl, so OwnLoad and OwnSave persist them. Play events go through AddPartCnt, AddPlayCnt,
 * AddCompCnt and AddVisitor, which update local counters and, when isCollection is true, pass the
 * same event to DataManager.Instance.Collection. OwnPercent is recomputed from part ownership and
 * drives the name reveal, the visible group and the sell price. SetData has to run before OwnLoad,
 * because loading maps stored flags onto existing parts by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 化石情報
/// </summary>
public class FossilData : InfoData, IOwnTargetSave
{
	/// <summary>
	/// 表示方向
	/// </summary>
	public DisplayDirection Direction = DisplayDirection.RIGHT;

	/// <summary>
	/// 表示向きタイプ
	/// </summary>
	protected StandKind _standKind = StandKind.NONE;

	/// <summary>
	/// 表示向きタイプ
	/// </summary>
	public StandKind StandKind
	{
		// Marine-life fossils always report MARINE. This reads _group directly, so unlike the
		// Group property it applies even before the fossil is fully owned.
		get { return _group == FossilGroup.MARINE_LIFE ? StandKind.MARINE : _standKind; }
	}

	/// <summary>
	/// 表示位置
	/// </summary>
	public Vector3 OffsetPosition = Vector3.zero;

	/// <summary>
	/// コレクション時の表示位置
	/// </summary>
	public Vector3 CollectionOffsetPosition = Vector3.zero;

	/// <summary>
	/// 見学者獲得数：最大面積から何割か
	/// </summary>
	public int ChargeBase = 10;

	/// <summary>
	/// パーツリスト
	/// </summary>
	protected List<FossilPartData> _partList = new List<FossilPartData>();


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public FossilData(int id)
	{
		Id = id;
		Group = FossilGroup.NONE;
		// Each counter is created with a key string and registered in _dtCtl by ref, which the
		// load and save calls then go through; the count counters are capped at 999999.
		PartCnt = IntValue.CreateData(0, "PartCnt", ref this._dtCtl);
		PartCnt.Max = 999999;
		CompCnt = IntValue.CreateData(0, "CompCnt", ref this._dtCtl);
		CompCnt.Max = 999999;
		OwnPercent = IntValue.CreateData(0, "OwnPercent", ref this._dtCtl);
		PlayCnt = LongValue.CreateData(0, "PlayCnt", ref this._dtCtl);
		PlayCnt.Max = 999999;
		DigCnt = LongValue.CreateData(0, "DigCnt", ref this._dtCtl);
		DigCnt.Max = 999999;
		VistorCnt = LongValue.CreateData(0, "VisitorCnt", ref this._dtCtl);
		VistorCnt.Max = 999999;
		_partListStr = StringValue.CreateData(string.Empty, "PartList", ref this._dtCtl);
		PartCntIdentity = 0;
		StagePieceEtList = new List<StagePieceEntity>();
	}

	/// <summary>
	/// 立ち絵の種類
	/// </summary>
	public StandType StandType { get; protected set; }

	/// <summary>
	/// 名前
	/// </summary>
	public string NameRaw
	{
		get { return Utils.Localize(string.Format("fossil_name_{0}", Id)); }
	}

	/// <summary>
	/// 名前解放率
	/// </summary>
	public int NamePercent
	{
		get
		{
			// 発掘したあと、20%から名前表示とする
			int offset = 20;
			// Maps OwnPercent 20..100 onto 0..100. For example, 60 gives (60 - 20) / 80 * 100 =
			// 50; anything at or below 20 gives 0, and anything above 100 is clamped to 100.
			int percent = (int)Mathf.Clamp((OwnPercent.Value - offset) / (float)(100 - offset) * 100, 0, 100);
			return percent;
		}
	}

	/// <summary>
	/// 化石グループ
	/// </summary>
	private FossilGroup _group;

	/// <summary>
	/// 化石グループ
	/// </summary>
	public FossilGroup Group
	{
		// The real group stays hidden until OwnPercent reaches 100, so until then GroupName shows
		// "????" and GroupColor falls back to grey.
		get { return 100 <= OwnPercent.Value ? _group : FossilGroup.NONE; }
		protected set { _group = value; }
	}

	/// <summary>
	/// グループ名
	/// </summary>
	public string GroupName
	{
		get { return Group == FossilGroup.NONE ? "????" : Utils.Localize(string.Format("fossil_group_{0}", (int)Group)); }
	}

	/// <summary>
	/// グループカラー
	/// </summary>
	public Color GroupColor
	{
		get
		{
			switch (Group)
			{
				case FossilGroup.THEROPODA: return new Color(0.91f, 0.38f, 0.31f);
				case FossilGroup.ORNITHOPODA: return new Color(0.66f, 0.91f, 0.31f);
				case FossilGroup.THYREOPHORA: return new Color(1f, 0.62f, 0.24f);
				case FossilGroup.MARGINOCEPHALIA: return new Color(1f, 0.82f, 0f);
				case FossilGroup.PTEROSAURIA: return new Color(0.52f, 0.87f, 1f);
				case FossilGroup.SAUROPODOMORPHA: return new Color(0.16f, 0.64f, 0.23f);
				case FossilGroup.MARINE_LIFE: return new Color(0.43f, 0.56f, 0.86f);
			}
			return new Color(0.7f, 0.7f, 0.7f);
		}
	}

	/// <summary>
	/// シークレットリストの取得
	/// </summary>
	public static List<int> GetSecretIdxList(int length, int per)
	{
		// Keeps the entries of the fixed order below that are valid indices for length, then takes
		// as many as the share of the range not yet covered by per, and returns them sorted.
		// Example: length 10 and per 50 give 10 - floor(50 / 10) = 5, so the first five surviving
		// entries come back in ascending order; per 100 returns none and per 0 returns every
		// surviving entry.
		List<int> res = new List<int>()
		{
			17, 1, 10, 6, 3,
			15, 9, 12, 4, 18,
			7, 0, 14, 2, 11,
			16, 8, 5, 13, 19,
		};
		// Walks backwards so that RemoveAt does not shift entries that are still to be checked.
		for (int i = res.Count - 1; 0 <= i; i--)
		{
			// 存在しない idxなら消す
			if (length <= res[i])
				res.RemoveAt(i);
		}
		int cnt = Mathf.Clamp(length - Mathf.FloorToInt(per / (100.0f / length)), 0, res.Count);
		res = res.GetRange(0, cnt);
		res.Sort();
		return res;
	}

	/// <summary>
	/// 全体パーツ
	/// </summary>
	public IntValue PartCnt { get; protected set; }

	/// <summary>
	/// 正しいパーツ
	/// </summary>
	public int PartCntIdentity { get; protected set; }

	/// <summary>
	/// 完成数
	/// </summary>
	public IntValue CompCnt { get; protected set; }

	/// <summary>
	/// 所持率
	/// </summary>
	public IntValue OwnPercent { get; protected set; }

	public int OwnPercentRaw
	{
		// UpdateOwnPercent can push OwnPercent up to 200 once all parts are owned; this gives just
		// the ownership share.
		get { return Mathf.Clamp(OwnPercent.Value, 0, 100); }
	}

	/// <summary>
	/// 発掘回数
	/// </summary>
	public LongValue PlayCnt { get; protected set; }

	/// <summary>
	/// ブロック破壊数
	/// </summary>
	public LongValue DigCnt { get; protected set; }

	/// <summary>
	/// NEW見学者
	/// </summary>
	public LongValue VistorCnt;

	/// <summary>
	/// 装備しているか
	/// </summary>
	public bool IsEquip
	{
		// A display id of zero or less means the fossil is not equipped.
		get { return 0 < EquipedDispId; }
	}

	/// <summary>
	/// 装備しているディスプレイのID
	/// </summary>
	public int EquipedDispId;

	public List<FossilPartData> PartList
	{
		get { return _partList; }
	}

	/// <summary>
	/// 化石ステージのデータ
	/// </summary>
	public StageEntity StageEt;

	/// <summary>
	/// 表示上を考慮した化石ステージのピースのデータ
	/// </summary>
	public List<StagePieceEntity> StagePieceEtList { get; protected set; }

	/// <summary>
	/// 化石のパーツリスト
	/// </summary>
	public StringValue _partListStr;

	/// <summary>
	/// 売却価格
	/// </summary>
	public int SellPrice
	{
		get
		{
			// Without stage data there is no dig price, so the fossil sells for nothing.
			if (this.StageEt == null)
				return 0;

			// 化石のブロック数
			int lenAll = _partList.Count;

			// 基礎価格
			int digPrice = this.StageEt.DigPrice;

			int ownPer = this.OwnPercent.Value;

			int ownPerRaw = this.OwnPercentRaw;
			// comp is the part of OwnPercent above 100, which is earned by surplus parts after
			// completion.
			int comp = ownPer - ownPerRaw;

			// 値段 = 化石ブロック数 / 2 * 発掘価格 * 所持率
			int basePrice = Mathf.FloorToInt((lenAll / 2.0f) * digPrice * ownPerRaw * 0.01f);
			// 値段 = 定数 * 発掘価格 * 所持率
			int addPrice = Mathf.FloorToInt(50 * digPrice * comp * 0.01f);
			// 合計
			int sumPrice = basePrice + addPrice;
			// 倍率
			float rate = 0.5f;
			// The multiplier rises by 0.1 for every 10 points of OwnPercent, from 0.6 at 100 to
			// 1.6 at 200; below 100 it stays at 0.5.
			if (200 <= ownPer)
				rate = 1.6f;
			else if (190 <= ownPer)
				rate = 1.5f;
			else if (180 <= ownPer)
				rate = 1.4f;
			else if (170 <= ownPer)
				rate = 1.3f;
			else if (160 <= ownPer)
				rate = 1.2f;
			else if (150 <= ownPer)
				rate = 1.1f;
			else if (140 <= ownPer)
				rate = 1.0f;
			else if (130 <= ownPer)
				rate = 0.9f;
			else if (120 <= ownPer)
				rate = 0.8f;
			else if (110 <= ownPer)
				rate = 0.7f;
			else if (100 <= ownPer)
				rate = 0.6f;
			// Example: 10 parts, DigPrice 100 and OwnPercent 150 give base = floor(5 * 100 * 100 *
			// 0.01) = 500 and add = floor(50 * 100 * 50 * 0.01) = 2500, and rate 1.1 turns the
			// 3000 into 3300.
			int price = Mathf.FloorToInt(sumPrice * rate);
			return price;
		}
	}

	/// <summary>
	/// リリースフラグ
	/// </summary>
	public override bool IsRelease
	{
		get
		{
			// Reading the release state on a fossil logs an error and reports it as released.
			Debug.LogError("IsRelease: 利用できません。");
			return true;
		}
	}

	/// <summary>
	/// 完成か
	/// </summary>
	public bool IsComplete
	{
		get
		{
			// A fossil with no parts counts as complete.
			for (int i = 0; i < _partList.Count; i++)
			{
				var dt = _partList[i];
				if (!dt.IsOwn)
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static FossilData Create(int id)
	{
		// Ids of zero or less yield null and are not registered; valid ones are registered with
		// FossilMaster before being returned.
		if (id <= 0)
			return null;
		FossilData dt = new FossilData(id);
		FossilMaster.SetData(id, dt);
		return dt;
	}

	/// <summary>
	/// パーツ取得
	/// </summary>
	public FossilPartData GetPart(int partId)
	{
		for (int i = 0; i < PartList.Count; i++)
		{
			if (partId == PartList[i].Id)
				return PartList[i];
		}
		return null;
	}

	/// <summary>
	/// 所持
	/// </summary>
	public void GetParts(int targetCnt, ref List<FossilPartData> notOwnList, ref List<FossilPartData> ownList)
	{
		DataManager dm = DataManager.Instance;

		// Works on a shuffled copy so PartList keeps its order. Parts are appended to the caller's
		// lists, which are not cleared first.
		var wkList = new List<FossilPartData>(PartList.ToArray());
		wkList.Shuffle();
		// 可能な限り追加
		for (int i = 0; i < wkList.Count; i++)
		{
			// Ownership splits the shuffled parts; the not-owned list is then sorted by ascending
			// Rare, so the least rare parts come first.
			if (wkList[i].IsOwn)
				ownList.Add(wkList[i]);
			else
				notOwnList.Add(wkList[i]);
		}

		// まだ持ってないパーツから、レアリティの低いものを吐き出す
		notOwnList.Sort((a, b) => a.Rare - b.Rare);

		// 最初のパーツが見つかっていない場合
		if (0 < dm.Collection.GetPartCntAll())
			return;
		// ブロック最下層の最初のパーツを手前に持ってくる
		FossilPartData part = PartList[0];
		// Only while the collection holds no parts at all, the first part in PartList is moved to
		// the head of the not-owned list, so a first dig offers it before anything else.
		notOwnList.Remove(part);
		notOwnList.Insert(0, part);
	}

	/// <summary>
	/// パーツ取得
	/// </summary>
	public List<FossilPartData> GetRandomParts(int targetCnt)
	{
		// Returns up to targetCnt distinct parts in random order. The count is checked after each
		// add, so a targetCnt of zero or less still returns one part when any exist.
		var wkList = new List<FossilPartData>(PartList.ToArray());
		wkList.Shuffle();
		var res = new List<FossilPartData>();
		for (int i = 0; i < wkList.Count; i++)
		{
			res.Add(wkList[i]);
			if (targetCnt <= res.Count)
				return res;
		}
		return res;
	}

	/// <summary>
	/// パーツ数の加算
	/// </summary>
	public void AddPartCnt(int partId, bool isCollection)
	{
		// Unknown part ids are ignored without touching any counter.
		FossilPartData part = GetPart(partId);
		if (part == null)
			return;
		// Only the first acquisition flags the part as NEW; repeats leave its info type alone.
		if (!part.IsOwn)
		{
			// 初取得
			part.Info.Type = InformationType.NEW;
		}
		part.IsOwn = true;
		// PartCnt counts every acquisition, duplicates included, which is what lets OwnPercent
		// exceed 100 later.
		PartCnt.Value++;
		if (isCollection)
		{
			var collectData = DataManager.Instance.Collection;
			collectData.AddPartCnt(Id, partId, true);
		}
	}

	/// <summary>
	/// 完成数加算
	/// </summary>
	public void AddCompCnt(bool isCollection)
	{
		CompCnt.Value++;
		Info.Type = InformationType.UPDATE;
		if (isCollection)
		{
			var collectData = DataManager.Instance.Collection;
			collectData.AddCompCnt(Id, true);
		}
	}

	/// <summary>
	/// プレイ回数加算
	/// </summary>
	public void AddPlayCnt(int digCnt, bool isCollection)
	{
		PlayCnt.Value++;
		DigCnt.Value += digCnt;
		// OwnPercent is recomputed before forwarding, so the collection receives the updated
		// value.
		UpdateOwnPercent();
		if (isCollection)
		{
			var collectData = DataManager.Instance.Collection;
			collectData.AddPlayCnt(Id, digCnt, OwnPercent.Value, true);
		}
	}

	/// <summary>
	/// 訪問者
	/// </summary>
	public void AddVisitor(int visitor, bool isCollection)
	{
		VistorCnt.Value += visitor;
		if (isCollection)
		{
			var collectData = DataManager.Instance.Collection;
			collectData.AddVisitor(Id, visitor, true);
		}
	}

	/// <summary>
	/// パーツカウントのセット
	/// </summary>
	public void SetPartCnt(int cnt)
	{
		PartCnt.Value = cnt;
	}

	/// <summary>
	/// 所持数カウンタの更新
	/// </summary>
	protected void UpdatePartCntIdentity()
	{
		// Counts distinct owned parts, unlike PartCnt, which also counts repeats.
		int cnt = 0;
		for (int i = 0; i < _partList.Count; i++)
		{
			if (_partList[i].IsOwn)
				cnt++;
		}
		PartCntIdentity = cnt;
	}

	/// <summary>
	/// 所持率の更新
	/// </summary>
	protected void UpdateOwnPercent()
	{
		// 所持情報から
		UpdatePartCntIdentity();

		// Example with 8 parts: 6 owned gives floor(0.75 * 100) = 75. With all 8 owned and PartCnt
		// at 20, the surplus of 12 is added for 112. The surplus is clamped to 0..100, so the
		// result tops out at 200.
		int maxCnt = _partList.Count;
		int ownCnt = PartCntIdentity;
		float percent = ownCnt / (float)maxCnt;
		int base100 = Mathf.FloorToInt(percent * 100);
		if (ownCnt < maxCnt)
			OwnPercent.Value = base100;
		else
		{
			int over100 = Mathf.Clamp(PartCnt.Value - maxCnt, 0, 100);
			OwnPercent.Value = base100 + over100;
		}
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData(
		FossilGroup group, int partCnt, StandType standType, StandKind standKind, DisplayDirection dr,
		Vector3 offsetPos, Vector3 cllOffsetPos, int chargeBase, StageEntity stageEt,
		List<StagePieceEntity> pieceEtList)
	{
		Group = group;
		StandType = standType;
		_standKind = standKind;
		Direction = dr;
		OffsetPosition = offsetPos;
		CollectionOffsetPosition = cllOffsetPos;
		ChargeBase = chargeBase;
		StageEt = stageEt;
		// Rebuilding creates new part objects numbered 1..partCnt, so earlier ownership flags are
		// gone and must be reloaded; OwnLoadInner relies on each id being its index + 1.
		PartList.Clear();
		for (int i = 1; i <= partCnt; i++)
		{
			var part = FossilPartData.Create(i, this);
			PartList.Add(part);
		}
		StagePieceEtList.Clear();
		StagePieceEtList.AddRange(pieceEtList);
	}

	#region ### クライアント移行 ###

	/// <summary>
	/// 1.1.0対応
	/// </summary>
	public void Upgrade1_1_0()
	{
		// Replaces the id with the mapping that FossilMaster.UpgradeId returns.
		Id = FossilMaster.UpgradeId(Id);
	}

	#endregion ### クライアント移行 ###

	#region ### 保存関係

	/// <summary>
	/// 所有データのロード処理
	/// </summary>
	protected void OwnLoadInner()
	{
		// The stored string holds one flag per part in PartList order, e.g. "1,0,1", and entry i
		// belongs to part id i + 1. Parsing stops at the first id that has no part, so extra
		// entries are ignored, and anything other than "1" means not owned.
		string[] parts = _partListStr.Value.Split(',');
		for (int i = 0; i < parts.Length; i++)
		{
			int partId = i + 1;
			var part = GetPart(partId);
			if (part == null)
				break;
			part.IsOwn = parts[i] == "1";
		}
		// カウンタを更新
		UpdatePartCntIdentity();
	}

	/// <summary>
	/// 所有データのロード
	/// </summary>
	public void OwnLoad(string fileName, string prefix)
	{
		// SetPrefix runs before the load, and the ownership string is parsed only after _dtCtl has
		// filled it. OwnPercent is taken as stored rather than recomputed.
		SetPrefix(prefix, false);
		_dtCtl.Load(fileName, true);
		OwnLoadInner();
	}

	/// <summary>
	/// 所有データのロード
	/// </summary>
	public void OwnLoad(ES2Reader reader, string prefix)
	{
		SetPrefix(prefix, false);
		_dtCtl.Load(reader, true);
		OwnLoadInner();
	}

	/// <summary>
	/// 所有情報のセーブ（バイナリ状態で抜く）
	/// </summary>
	public void OwnSave(string fileName, string prefix)
	{
		SetPrefix(prefix, false);
		// Ownership flags are packed into the comma-separated string before saving, since
		// _partListStr is the registered value that carries them.
		string str = string.Empty;
		for (int i = 0; i < PartList.Count; i++)
		{
			var part = PartList[i];
			if (0 < str.Length)
				str += ",";
			str += part.IsOwn ? "1" : "0";
		}
		_partListStr.Value = str;
		_dtCtl.Save(fileName, true);
	}

	#endregion ### 保存関係
}
