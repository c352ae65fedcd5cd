/*
 * Holds per-fossil master data as a Unity ScriptableObject loaded from Resources, plus static
 * tables keyed by fossil ID for group, research background and frame, stand type, base charge,
 * stage settings and piece/dig links. Every static lookup first passes the ID through UpgradeId,
 * so an older ID resolves to the entry of its replacement. SetData ties these together: it loads
 * the asset, merges its fields with the static tables into a FossilData, then copies per-part
 * rarity, position and pattern onto the matching parts. Piece data is built lazily into static
 * fields on the first GetPieceData or GetStagePieceEntity call and reused afterwards. An ID with
 * no entry logs an error and gets a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;



// 化石情報
public class FossilMaster : ScriptableObject
{
	// 定数.
	public const string FMT_STR = "Assets/Resources/Master/FossilMaster_{0}.asset";
	/// <summary>
	/// Resources-relative form of the same asset name, since Resources.Load takes paths without the
	/// Resources folder and the file extension; for id 1201 this gives "Master/FossilMaster_1201".
	/// Load and SetData both build their path from it.
	/// </summary>
	public const string RSC_FMT_STR = "Master/FossilMaster_{0}";



	// フィールド.
	public	int					Id;						// ID
	public	string				Name = string.Empty;	// 名称
	/// <summary>
	/// SetData passes this stored count on, not PartList.Count, so nothing here keeps the two
	/// equal.
	/// </summary>
	public	int					PartCnt;				// パーツ数
	/// <summary>
	/// Kept on the asset and passed to FossilData next to the StandType that GetStandType derives
	/// from the ID; the two are separate values.
	/// </summary>
	public	StandKind			Kind;                   // 台座の種類
	public	Vector2				Size = Vector2.zero;	// サイズ
	public	DisplayDirection	Direction = DisplayDirection.RIGHT; // 向き.
	/// <summary>
	/// Both offsets are handed to FossilData unchanged by SetData.
	/// </summary>
	public	Vector3				OffsetPosition = Vector3.zero;  // オフセット座標
	public	Vector3				CollectionOffsetPosition = Vector3.zero;    // コレクション図鑑用オフセット座標

	/// <summary>
	/// Load points each part's Parent back at this asset; SetData expects these parts in the same
	/// Id order as the parts of the FossilData it fills.
	/// </summary>
	public	List<FossilPartMaster> PartList = new List<FossilPartMaster>();		// パーツリスト.

	/// <summary>
	/// Only adds a 10-pixel gap above Atlas in the Inspector.
	/// </summary>
	[Space(10)]
	public	SpriteAtlas            Atlas;										// アトラス.



	/// <summary>
	/// ロード.
	/// </summary>
	public static FossilMaster Load(int id, bool isCreate = false)
	{
        // Uses the id exactly as given, without UpgradeId, whereas SetData upgrades first, so an
        // old-style id here looks for an asset under its own old number.
        string resourcPathStr = string.Format(RSC_FMT_STR, id);
        FossilMaster fm = Resources.Load<FossilMaster>(resourcPathStr);

        // No asset at that path (or one of another type) gives null to the caller without any log.
        if (fm == null)
        {
            return null;
        }

        // Sets the back-reference on every part so a part handed out alone can reach its fossil;
        // an empty list leaves nothing to do.
        for (int pi = 0; pi < fm.PartList.Count; ++pi)
        {
            fm.PartList[pi].Parent = fm;
        }



        return fm;
	}



	/// <summary>
	/// IDをキーにしてパーツを取得.
	/// </summary>
	public FossilPartMaster GetPart(int partId)
	{
		// Linear scan where the first part with that Id wins; null when none matches, which
		// includes an empty list.
		for (int pi = 0; pi < PartList.Count; ++pi)
		{
			if (PartList[pi].Id == partId)
			{
				return PartList[pi];
			}
		}

		return null;
	}



	public void AddPart(FossilPartMaster partMst)
	{
		// Appends without checking the Id, so with a duplicate GetPart keeps returning the earlier
		// part.
		PartList.Add(partMst);
	}


	public Sprite GetSprite(string nameStr)
	{
		// With no atlas assigned the caller gets null instead of an exception;
		// SpriteAtlas.GetSprite also yields null for a name the atlas lacks.
		if (Atlas != null)
		{
			return Atlas.GetSprite(nameStr);
		}

		return null;
	}



	/// <summary>
	/// 化石IDから化石のグループを取得.
	/// </summary>
	public static FossilGroup GetGroup(int fossilId)
	{
		// Old IDs are mapped first, so an ID that UpgradeId turns into ID_1201 hits the same case
		// as 1201 itself.
		switch ((FossilId)UpgradeId(fossilId))
		{
		case FossilId.ID_1201:	return FossilGroup.THEROPODA;           // ティタノサウルス
		case FossilId.ID_1202:	return FossilGroup.MARGINOCEPHALIA;     // プロトケラトプス
		case FossilId.ID_1203:	return FossilGroup.THYREOPHORA;         // ステゴサウルス
		case FossilId.ID_1204:	return FossilGroup.PTEROSAURIA;         // アンダゾミア
		case FossilId.ID_1205:	return FossilGroup.PTEROSAURIA;         // プテラノドン
		case FossilId.ID_1206:	return FossilGroup.THYREOPHORA;         // アンキロサウルス
		case FossilId.ID_1207:	return FossilGroup.MARGINOCEPHALIA;     // スティラコサウルス
		case FossilId.ID_1208:	return FossilGroup.THYREOPHORA;         // メトリアカンソウルス
		case FossilId.ID_1209:	return FossilGroup.ORNITHOPODA;         // テノントサウルス
		case FossilId.ID_1210:	return FossilGroup.PTEROSAURIA;         // アイノプテルス
		case FossilId.ID_1211:	return FossilGroup.THEROPODA;           // サウロルニトイデス
		case FossilId.ID_1212:	return FossilGroup.PTEROSAURIA;         // バラアウルス
		case FossilId.ID_1213:	return FossilGroup.ORNITHOPODA;         // カモテサウルス
		case FossilId.ID_1214:	return FossilGroup.THYREOPHORA;         // キオスクルス
		case FossilId.ID_1215:	return FossilGroup.MARINE_LIFE;         // エレスモスクス
		case FossilId.ID_1216:	return FossilGroup.MARINE_LIFE;         // プリオサウルス
		case FossilId.ID_1217:	return FossilGroup.THEROPODA;           // スクレロカルィウス

		case FossilId.ID_1301:	return FossilGroup.THYREOPHORA;         // ソルテオプロウルス
		case FossilId.ID_1302:	return FossilGroup.MARGINOCEPHALIA;     // アルキエドラ
		case FossilId.ID_1303:	return FossilGroup.ORNITHOPODA;         // マグロサウルス
		case FossilId.ID_1304:	return FossilGroup.MARGINOCEPHALIA;     // トリプロフィテルス
		case FossilId.ID_1305:	return FossilGroup.THEROPODA;           // アエロニクス
		case FossilId.ID_1306:	return FossilGroup.ORNITHOPODA;         // バクトロサウルス
		case FossilId.ID_1307:	return FossilGroup.THYREOPHORA;         // ワンシェンテゴ
		case FossilId.ID_1308:	return FossilGroup.ORNITHOPODA;         // コリトロサウルス
		case FossilId.ID_1309:	return FossilGroup.MARGINOCEPHALIA;     // ミクロフォロサ
		case FossilId.ID_1310:	return FossilGroup.PTEROSAURIA;         // スキアファネドン
		case FossilId.ID_1311:	return FossilGroup.MARINE_LIFE;         // マコペトロサウルス
		case FossilId.ID_1312:	return FossilGroup.ORNITHOPODA;         // シュノサウルス

		case FossilId.ID_1401:	return FossilGroup.PTEROSAURIA;         // オルニトケイルス
		case FossilId.ID_1402:	return FossilGroup.THEROPODA;           // ラプトロキサウルス
		case FossilId.ID_1403:	return FossilGroup.THEROPODA;           // ラプトレックス
		case FossilId.ID_1404:	return FossilGroup.THEROPODA;           // アクイロプス
		case FossilId.ID_1405:	return FossilGroup.SAUROPODOMORPHA;     // アパトサウルス
		case FossilId.ID_1406:	return FossilGroup.THEROPODA;           // ラプトリビオ
		case FossilId.ID_1407:	return FossilGroup.SAUROPODOMORPHA;     // スコミムス
		case FossilId.ID_1408:	return FossilGroup.MARINE_LIFE;         // インドミナスレックス
		case FossilId.ID_1409:	return FossilGroup.MARINE_LIFE;         // モンスタスパイダー

		// Any ID without a case logs and returns NONE, so callers have to handle NONE.
		default:
			Debug.LogErrorFormat("FossilMaster: GetGroup ({0})に対応していません。", fossilId);
			return FossilGroup.NONE;
		}
	}


	/// <summary>
	/// 化石の図鑑に登場する化石と背景と枠.
	/// </summary>
	public static void GetResearchBgId(int fossilId, out int bgId, out int frameId)
	{
		// Every case assigns both out parameters, as C# requires them to be set on every path
		// before returning.
		switch ((FossilId)UpgradeId(fossilId))
		{
		// 推奨レベル: 1.
		case FossilId.ID_1201:
			// 化石: ティタノサウルス.
			bgId	= 11;	// 背景: 森.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1202:
			// 化石: プロトケラトプス.
			bgId	= 12;	// 背景: 洞穴.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1203:
			// 化石: ステゴサウルス.
			bgId	= 13;	// 背景: 山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1204:
			// 化石: アンダゾミア.
			bgId	= 14;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1205:
			// 化石: プテラノドン.
			bgId	= 15;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1206:
			// 化石: アンキロサウルス.
			bgId	= 16;	// 背景: 藪.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1207:
			// 化石: スティラコサウルス.
			bgId	= 17;	// 背景: 雪原.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1208:
			// 化石: メトリアカンソウルス.
			bgId	= 18;	// 背景: 雪山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1209:
			// 化石: テノントサウルス.
			bgId	= 12;	// 背景: 洞穴.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1210:
			// 化石: アイノプテルス.
			bgId	= 18;	// 背景: 雪山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1211:
			// 化石: サウロルニトイデス.
			bgId	= 13;	// 背景: 山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1212:
			// 化石: バラアウルス.
			bgId	= 14;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		// The pattern across this switch: frame 1 cases use backgrounds 11 to 18, while frame 2
		// cases, from this one onward in the first block, use backgrounds 21 to 28.
		case FossilId.ID_1213:
			// 化石: カモテサウルス.
			bgId	= 21;	// 背景: 魔法陣.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1214:
			// 化石: キオスクルス.
			bgId	= 22;	// 背景: 神殿.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1215:
			// 化石: エレスモスクス.
			bgId	= 23;	// 背景: 光.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1216:
			// 化石: プリオサウルス.
			bgId	= 26;	// 背景: 廃墟.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1217:
			// 化石: スクレロカルィウス.
			bgId	= 27;	// 背景: 明度.
			frameId	= 2;	// 枠  : 古代都市.
			break;

		// 推奨レベル: 2.
		case FossilId.ID_1301:
			// 化石: ソルテオプロウルス.
			bgId	= 17;	// 背景: 雪原.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1302:
			// 化石: アルキエドラ.
			bgId	= 18;	// 背景: 雪山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1303:
			// 化石: マグロサウルス.
			bgId	= 15;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1304:
			// 化石: トリプロフィテルス.
			bgId	= 14;	// 背景: 藪.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1305:
			// 化石: アエロニクス.
			bgId	= 11;	// 背景: 森.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1306:
			// 化石: バクトロサウルス.
			bgId	= 12;	// 背景: 洞穴.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1307:
			// 化石: ワンシェンテゴ.
			bgId	= 13;	// 背景: 山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1308:
			// 化石: コリトロサウルス.
			bgId	= 16;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1309:
			// 化石: ミクロフォロサ.
			bgId	= 24;	// 背景: 黄昏.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1310:
			// 化石: スキアファネドン.
			bgId	= 21;	// 背景: 魔法陣.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1311:
			// 化石: マコペトロサウルス.
			bgId	= 26;	// 背景: 廃墟.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1312:
			// 化石: シュノサウルス.
			bgId	= 25;	// 背景: 濃霧.
			frameId	= 2;	// 枠  : 古代都市.
			break;

		// 推奨レベル: 3.
		case FossilId.ID_1401:
			// 化石: オルニトケイルス.
			bgId	= 13;	// 背景: 山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1402:
			// 化石: ラプトロキサウルス.
			bgId	= 16;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1403:
			// 化石: ラプトレックス.
			bgId	= 11;	// 背景: 森.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1404:
			// 化石: アクイロプス.
			bgId	= 18;	// 背景: 雪山.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1405:
			// 化石: アパトサウルス.
			bgId	= 15;	// 背景: 遺跡.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1406:
			// 化石: ラプトリオ.
			bgId	= 17;	// 背景: 雪原.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		case FossilId.ID_1407:
			// 化石: スコミムス.
			bgId	= 27;	// 背景: 明度.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1408:
			// 化石: インドミナスレックス.
			bgId	= 23;	// 背景: 光.
			frameId	= 2;	// 枠  : 古代都市.
			break;
		case FossilId.ID_1409:
			// 化石: モンスタスパイダー.
			bgId	= 28;	// 背景: 水.
			frameId	= 2;	// 枠  : 古代都市.
			break;

		// Unknown IDs still get a usable pair, the same one ID_1201 uses, after the error is
		// logged.
		default:
			Debug.LogErrorFormat("FossilMaster: GetResearchBgId ({0})に対応していません。", fossilId);
			bgId	= 11;	// 背景: 森.
			frameId	= 1;	// 枠  : 恐竜.
			break;
		}
	}


	/// <summary>
	/// 化石IDから化石の台座の種類を取得.
	/// </summary>
	public static StandType GetStandType(int fossilId)
	{
		// Upgrading first means the digit is read from the current 4-digit ID form.
		int upgradeId   = UpgradeId(fossilId);
		string idStr    = upgradeId.ToString();

        // Only a 4-character string is read; for 1305 the string is "1305", Substring(1, 1) is
        // "3", and the result is (StandType)3. Any other length logs and falls back to TYPE_2.
        if (idStr.Length == 4)
		{
			// IDの上から2桁目が台座の種類.
			int typeNumRaw = int.Parse(idStr.Substring(1, 1));
			// C# lets any int be cast to an enum, so the result is whatever StandType holds for
			// that digit.
			return (StandType)typeNumRaw;
		}
		else
		{
			Debug.LogErrorFormat("FossilMaster: GetStandType ({0})に対応していません。", fossilId);
			return StandType.TYPE_2;
		}
	}



	/// <summary>
	/// 化石IDから基本チャージ値を取得.
	/// </summary>
	public static int GetChargeBase(int fossilId)
	{
		// Base charge per fossil; GetStageEntity feeds it into SetGold and SetData passes it to
		// FossilData. Within a block the values mostly rise with the ID but not strictly, e.g.
		// 1212 gives 47 and 1213 gives 43.
		switch ((FossilId)UpgradeId(fossilId))
		{
		// 推奨レベル: 1.
		case FossilId.ID_1201:	return 12;		// 化石: ティタノサウルス.
		case FossilId.ID_1202:	return 14;		// 化石: プロトケラトプス.
		case FossilId.ID_1203:	return 16;		// 化石: ステゴサウルス.
		case FossilId.ID_1204:	return 18;	    // 化石: アンダゾミア.
		case FossilId.ID_1205:	return 21;	    // 化石: プテラノドン.
		case FossilId.ID_1206:	return 25;	    // 化石: アンキロサウルス.
		case FossilId.ID_1207:	return 28;	    // 化石: スティラコサウルス.
		case FossilId.ID_1208:	return 32;	    // 化石: メトリアカンソウルス.
		case FossilId.ID_1209:	return 36;	    // 化石: テノントサウルス.
		case FossilId.ID_1210:	return 40;	    // 化石: アイノプテルス.
		case FossilId.ID_1211:	return 44;	    // 化石: サウロルニトイデス.
		case FossilId.ID_1212:	return 47;	    // 化石: バラアウルス.
		case FossilId.ID_1213:	return 43;		// 化石: カモテサウルス.
		case FossilId.ID_1214:	return 46;		// 化石: キオスクルス.
		case FossilId.ID_1215:	return 49;		// 化石: エレスモスクス.
		case FossilId.ID_1216:	return 53;		// 化石: プリオサウルス.
		case FossilId.ID_1217:	return 56;		// 化石: スクレロカルィウス.


		// 推奨レベル: 2.
		case FossilId.ID_1301:	return 30;		// 化石: ソルテオプロウルス.
		case FossilId.ID_1302:	return 40;		// 化石: アルキエドラ.
		case FossilId.ID_1303:	return 48;		// 化石: マグロサウルス.
		case FossilId.ID_1304:	return 56;		// 化石: トリプロフィテルス.
		case FossilId.ID_1305:	return 64;		// 化石: アエロニクス.
		case FossilId.ID_1306:	return 70;		// 化石: バクトロサウルス.
		case FossilId.ID_1307:	return 77;		// 化石: ワンシェンテゴ.
		case FossilId.ID_1308:	return 83;		// 化石: コリトロサウルス.
		case FossilId.ID_1309:	return 79;		// 化石: ミクロフォロサ.
		case FossilId.ID_1310:	return 86;	    // 化石: スキアファネドン.
		case FossilId.ID_1311:	return 98;	    // 化石: マコペトロサウルス.
		case FossilId.ID_1312:	return 94;	    // 化石: シュノサウルス.

		// 推奨レベル: 3.
		case FossilId.ID_1401:	return 60;		// 化石: オルニトケイルス.
		case FossilId.ID_1402:	return 77;		// 化石: ラプトロキサウルス.
		case FossilId.ID_1403:	return 73;		// 化石: ラプトレックス.
		case FossilId.ID_1404:	return 84;		// 化石: アクイロプス.
		case FossilId.ID_1405:	return 96;		// 化石: アパトサウルス.
		case FossilId.ID_1406:	return 112;		// 化石: ラプトリオ.
		case FossilId.ID_1407:	return 127;		// 化石: スコミムス.
		case FossilId.ID_1408:	return 124;		// 化石: インドミナスレックス.
		case FossilId.ID_1409:	return 139;		// 化石: モンスタスパイダー.

		default:
			Debug.LogErrorFormat("FossilMaster: GetChargeBase ({0})に対応していません。", fossilId);
			// Unknown IDs get 10 after the error log.
			return 10;
		}
	}


	/// <summary>
	/// Set only after every entry below is added, so the dictionary is filled once and later calls
	/// return at once.
	/// </summary>
	static protected	bool	_isInitStagePieceEt = false;
	/// <summary>
	/// One PieceEntity per fossil ID, playing two roles: PieceCntMax, PiecePartId and DetailList
	/// describe that fossil as one built from pieces, while DigList holds StagePieceEntity records
	/// created for other fossils that name this one as their dig target.
	/// </summary>
	static protected	Dictionary<FossilId, PieceEntity> _stagePieceEtDic = new Dictionary<FossilId, PieceEntity>();


	// ステージ用.
	static protected void InitStagePieceEntity()
	{
		if (_isInitStagePieceEt) return;



		// Get-or-create helper, so an ID always resolves to the same entity. This matters because
		// ID_1402, ID_1405 and ID_1311 are filled in as piece fossils and later reused as dig
		// targets, and ID_1215 and ID_1216 are dig targets for two fossils, so their DigLists
		// collect entries from both.
		System.Func<FossilId, PieceEntity> getPieceEt = (targetId) =>
		{
			if (_stagePieceEtDic.ContainsKey(targetId)) return _stagePieceEtDic[targetId];

			PieceEntity pieceEt = PieceEntity.Create();
			_stagePieceEtDic.Add(targetId, pieceEt);
			return pieceEt;
		};



		FossilId fossilId;
		PieceEntity pieceEt;



		// ラプトロキサウルス.
		fossilId        = FossilId.ID_1402;
		pieceEt         = getPieceEt(fossilId);
		// Must be set before the DetailList entry below, which takes pieceEt.PieceCntMax (10) as
		// its count at creation; the later blocks pass literal counts instead.
		pieceEt.PieceCntMax = 10;
		pieceEt.PiecePartId = 9;
		// 発掘: オルニトケイルス.
		{
			FossilId digTargetId    = FossilId.ID_1401;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			// The fixed numbers passed here are overwritten whenever the OnWillAppear handler
			// below runs.
			var stageEt             = StagePieceEntity.Create((int)fossilId, 100, 0, (int)digTargetId, 0);
			// Runs each time the event fires and reads the collection data at that moment, so the
			// values follow the current ownership rate of the dig target.
			stageEt.OnWillAppear    += () =>
			{
				int owningRate = 0; // 所有率(0～100%).
				{
					CollectionData cd   = DataManager.Instance.Collection.GetById(stageEt.DigFossilId);
					// A missing collection record counts as 0%.
					owningRate          = (cd != null) ? cd.Target.OwnPercent.Value : 0;
				}

				// owningRate / 10 is integer division before FloorToInt, so 85 gives 8, 79 gives 7
				// and 100 gives 10.
				int num     = Mathf.FloorToInt(owningRate / 10);

				// Below 30% (num 0 to 2) none of these branches runs, so the fields keep the
				// values they held before this call.
				if (10 <= num)
				{
					// 所有率が100%で.
					stageEt.PiecePercent         = 40;
					stageEt.DigOwnPercentLower   = 100;
					stageEt.PieceCntMax          = -1;  // 無制限.
				}
				else if (8 <= num)
				{
					// 所有率が80～90%で.
					stageEt.PiecePercent         = 70;
					stageEt.DigOwnPercentLower   = num * 10;
					// Count grows by one for each 10% from 30% upward: num 3 gives 1, num 8 gives
					// 6, num 9 gives 7.
					stageEt.PieceCntMax          = num - 3 + 1;
				}
				else if (3 <= num)
				{
					// 所有率が30～70%で.
					stageEt.PiecePercent         = 60;
					stageEt.DigOwnPercentLower   = num * 10;
					// Same formula as the 80–90% branch, only PiecePercent differs; e.g. 50% gives
					// lower 50 and count 3.
					stageEt.PieceCntMax          = num - 3 + 1;
				}
			};

			// The record goes on the dig target's list (ID_1401), while the detail entry goes on
			// the built fossil's own entity; the two are the two ends of one link.
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, pieceEt.PieceCntMax));
		}



		// アパトサウルス.
		fossilId                    = FossilId.ID_1405;
		pieceEt                     = getPieceEt(fossilId);
		// In every block the detail counts add up to PieceCntMax: here 2 + 3 + 3 + 4 = 12, for
		// ID_1311 2 + 3 = 5, for ID_1407 3 + 3 + 4 = 10. Keep them in step when editing.
		pieceEt.PieceCntMax         = 12;
		pieceEt.PiecePartId         = 40;

		// 発掘: テノントサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1209;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			// From here on there is no handler; each detail count repeats the third Create
			// argument, e.g. 2 here and 2 in the detail below.
			var stageEt             = StagePieceEntity.Create((int)fossilId, 45, 2, (int)digTargetId, 70);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 2));
		}
		// 発掘: マグロサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1303;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 45, 3, (int)digTargetId, 70);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: バクトロサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1306;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 50, 3, (int)digTargetId, 65);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: コリトロサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1308;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 50, 4, (int)digTargetId, 65);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 4));
		}



		// ラプトリビオ.
		fossilId                    = FossilId.ID_1406;
		// ID_1406 takes ID_1402 as a dig target below, which finds the entity already made for
		// ID_1402 above and adds to its DigList.
		pieceEt                     = getPieceEt(fossilId);
		pieceEt.PieceCntMax         = 12;
		pieceEt.PiecePartId         = 30;

		// 発掘: サウロルニトイデス.
		{
			FossilId digTargetId    = FossilId.ID_1211;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 35, 2, (int)digTargetId, 80);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 2));
		}
		// 発掘: アエロニクス.
		{
			FossilId digTargetId    = FossilId.ID_1305;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 40, 3, (int)digTargetId, 80);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: ラプトロキサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1402;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 40, 3, (int)digTargetId, 80);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: アクイロプス.
		{
			FossilId digTargetId    = FossilId.ID_1404;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 45, 4, (int)digTargetId, 75);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 4));
		}


		// マコペトロサウルス.
		fossilId              = FossilId.ID_1311;
		// ID_1311 is both a piece fossil here and, further down, a dig target for ID_1409.
		pieceEt               = getPieceEt(fossilId);
		pieceEt.PieceCntMax   = 5;
		pieceEt.PiecePartId   = 34;
		// 発掘: エレスモスクス.
		{
			FossilId digTargetId    = FossilId.ID_1215;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 60, 2, (int)digTargetId, 60);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 2));
		}
		// 発掘: プリオサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1216;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 60, 3, (int)digTargetId, 50);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}


		// スコミムス.
		fossilId              = FossilId.ID_1407;
		pieceEt               = getPieceEt(fossilId);
		pieceEt.PieceCntMax   = 10;
		pieceEt.PiecePartId   = 11;
		// 発掘: カモテサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1213;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 50, 3, (int)digTargetId, 70);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: シュノサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1312;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 55, 3, (int)digTargetId, 60);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: アパトサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1405;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 60, 4, (int)digTargetId, 50);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 4));
		}


		// モンスタスパイダー.
		fossilId            = FossilId.ID_1409;
		// Its four detail counts of 3 add up to this 12.
		pieceEt             = getPieceEt(fossilId);
		pieceEt.PieceCntMax = 12;
		pieceEt.PiecePartId = 25;

		// 発掘: エレスモスクス.
		{
			FossilId digTargetId    = FossilId.ID_1215;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 45, 3, (int)digTargetId, 60);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: プリオサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1216;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 50, 3, (int)digTargetId, 60);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: マコペトロサウルス.
		{
			FossilId digTargetId    = FossilId.ID_1311;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 55, 3, (int)digTargetId, 70);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}
		// 発掘: インドミナスレックス.
		{
			FossilId digTargetId    = FossilId.ID_1408;
			var digTargetPieceEt    = getPieceEt(digTargetId);
			var stageEt             = StagePieceEntity.Create((int)fossilId, 60, 3, (int)digTargetId, 70);
			digTargetPieceEt.DigList.Add(stageEt);
			pieceEt.DetailList.Add(PieceDetailEntity.Create(digTargetId, 3));
		}




		// Set last, so the guard at the top only short-circuits after every entry is in place.
		_isInitStagePieceEt = true;
	}


	/// <summary>
	/// ステージに使用する化石個数を考慮したデータを取得する.
	/// </summary>
	static public void GetPieceData(int fossilId, out int cntMax, out int piecePartId, out List<PieceDetailEntity> pieceDetailEtList)
	{
		// Builds the dictionary on first use; later calls return straight away.
		InitStagePieceEntity();



		// Old IDs share the entry of their upgraded ID.
		FossilId id = (FossilId)UpgradeId(fossilId);

		if (_stagePieceEtDic.ContainsKey(id))
		{
			PieceEntity pieceEt = _stagePieceEtDic[id];
			cntMax              = pieceEt.PieceCntMax;
			piecePartId         = pieceEt.PiecePartId;
			// The stored list itself is returned, and List is a reference type, so a caller that
			// changes it changes the cached data for every later call.
			pieceDetailEtList   = pieceEt.DetailList;
		}
		else
		{
			// IDs with no entry get 0, -1 and a new empty list on each call.
			cntMax              = 0;
			piecePartId         = -1;
			pieceDetailEtList   = new List<PieceDetailEntity>();
		}
	}
	static public List<StagePieceEntity> GetStagePieceEntity(int fossilId)
	{
		InitStagePieceEntity();



		FossilId id = (FossilId)UpgradeId(fossilId);

		if (_stagePieceEtDic.ContainsKey(id))
		{
			// Same sharing as in GetPieceData: the cached DigList itself is handed out.
			return _stagePieceEtDic[id].DigList;
		}


		// A fresh empty list per call for IDs that never appeared as a fossil or a dig target.
		return new List<StagePieceEntity>();
	}
	/// <summary>
	/// ステージ用ステータスを取得する.
	/// </summary>
	static public StageEntity GetStageEntity(int fossilId)
	{
		// Each case builds its StageEntity through a chain ending in SetGold. GetChargeBase
		// receives the original fossilId and upgrades it again itself, giving the same value as
		// the upgraded ID would.
		switch ((FossilId)UpgradeId(fossilId))
		{
		case FossilId.ID_1201:
		return StageEntity.Create(100, 7, 5, 1, 80, 5)
                    .SetGold(GetChargeBase(fossilId), 4, 1);
        case FossilId.ID_1202:
		return StageEntity.Create(200, 9, 7, 1, 70, 6)
				.R1( 0,  1, 1)
				.SetGold(GetChargeBase(fossilId), 5, 1);
		case FossilId.ID_1203:
		return StageEntity.Create(300, 11, 9, 1, 70, 6)
				.R1( 0,  5, 1)
				.SetGold(GetChargeBase(fossilId), 6, 1);
		case FossilId.ID_1204:
		return StageEntity.Create(500, 9, 9, 2, 65, 7)
				.R1( 0,  3, 1)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1205:
		return StageEntity.Create(700, 11, 11, 2, 60, 7)
				.R1( 0,  4, 1)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1206:
		return StageEntity.Create(1000, 11, 9, 3, 55, 9)
				.R1( 0,  5, 1)
				.SetGold(GetChargeBase(fossilId), 9, 2);
		case FossilId.ID_1207:
		return StageEntity.Create(1500, 15, 17, 1, 60, 6)
				.R1( 0, 20, 2)
		   		.B2( 0, 20, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1208:
		return StageEntity.Create(2100, 11, 7, 3, 80, 7)
				.B2( 0, 39, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1209:
		return StageEntity.Create(2700, 13, 13, 2, 65, 8)
				.R1( 0, 14, 0)
				.B2( 1, 15, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1210:
		return StageEntity.Create(3500, 11, 13, 3, 55, 10)
				.R1( 0, 10, 0)
				.B2( 1,  6, 2)
				.B2( 2,  8, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1211:
		return StageEntity.Create(4500, 13, 13, 2, 60, 10)
				.B2( 0, 50, 2)
				.B2( 1, 30, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1212:
		return StageEntity.Create(5000, 11, 13, 3, 60, 10)
				.R1( 0, 72, 0)
				.R1( 1, 12, 2)
				.R1( 2,  8, 2)
				.B2( 1, 24, 2)
				.B2( 2, 10, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1213:
		return StageEntity.Create(4300, 9, 13, 3, 75, 8)
				.R2( 0,  8, 2)
				.R1( 0, 10, 2)
				.B2( 1, 42, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1214:
		return StageEntity.Create(4900, 9, 13, 3, 80, 8)
				.R2( 0,  8, 2)
				.B2( 0, 10, 2)
				.R2( 1, 12, 2)
				.B2( 1, 32, 2)
				.R1( 2, 10, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1215:
		return StageEntity.Create(5600, 11, 11, 3, 75, 8)
				.B2( 0, 61, 2)
				.R1( 1, 61, 2)
				.R1( 2, 12, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1216:
		return StageEntity.Create(6200, 11, 13, 3, 70, 8)
				.B2( 0, 72, 2)
				.B2( 1, 24, 2)
				.R1( 1, 12, 2)
				.R1( 2, 18, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1217:
		return StageEntity.Create(6800, 13, 17, 2, 65, 10)
				.R2( 0, 22, 2)
				.B2( 0, 32, 2)
				.R1( 1, 54, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1301:
		return StageEntity.Create(1200, 11, 11, 3, 60, 8)
				.R1(0,  4, 2)
				.SetGold(GetChargeBase(fossilId), 8, 3);
		case FossilId.ID_1302:
		return StageEntity.Create(2000, 13, 11, 3, 55, 10)
				.R1(0,  6, 2)
				.SetGold(GetChargeBase(fossilId), 9, 3);
		case FossilId.ID_1303:
		return StageEntity.Create(3000, 13, 11, 3, 75, 9)
				.R1( 0, 10, 1)
				.B2( 1,  4, 2)
				.B2( 2,  6, 2)
				.SetGold(GetChargeBase(fossilId), 9, 3);
		case FossilId.ID_1304:
		return StageEntity.Create(4200, 13, 13, 3, 70, 10)
				.R1( 0,  4, 1)
				.B2( 0,  4, 2)
				.B2( 1,  5, 2)
				.B2( 2,  6, 2)
				.SetGold(GetChargeBase(fossilId), 9, 3);
		case FossilId.ID_1305:
		return StageEntity.Create(5500, 13, 15, 2, 65, 10)
				.B2(0, 68, 2)
				.B2(1, 28, 2)
				.SetGold(GetChargeBase(fossilId), 9, 2);
		case FossilId.ID_1306:
		return StageEntity.Create(6700, 13, 17, 3, 65, 10)
				.R1( 0, 25, 2)
				.R1( 1,  6, 2)
				.B2( 0, 26, 2)
				.SetGold(GetChargeBase(fossilId), 9, 2);
		case FossilId.ID_1307:
		return StageEntity.Create(7900, 13, 11, 3, 60, 10)
				.B2( 0, 72, 2)
				.B2( 1, 14, 2)
				.SetGold(GetChargeBase(fossilId), 9, 2);
		case FossilId.ID_1308:
		return StageEntity.Create(8800, 13, 13, 3, 60, 10)
				.R1( 0, 35, 2)
				.R1( 1,  8, 2)
				.R1( 2,  3, 2)
				.B2( 1, 40, 2)
				.B2( 2, 11, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1309:
		return StageEntity.Create(8400, 13, 15, 2, 75, 10)
				.R2( 0, 40, 2)
				.R1( 0, 58, 2)
				.R2( 1, 39, 2)
				.R1( 1, 45, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1310:
		return StageEntity.Create(9600, 9, 17, 3, 75, 10)
				.R2( 0, 28, 2)
				.B2( 0, 20, 2)
				.R2( 1, 40, 2)
				.R1( 1, 30, 2)
				.R1( 2, 16, 2)
				.SetGold(GetChargeBase(fossilId), 8, 1);
		case FossilId.ID_1311:
		return StageEntity.Create(12000, 11, 15, 3, 70, 10)
				.B2( 0, 83, 2)
				.R2( 1, 28, 2)
				.R1( 1, 24, 2)
				.R1( 2, 48, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1312:
		return StageEntity.Create(10800, 11, 13, 3, 70, 10)
				.R2( 0, 30, 2)
				.R1( 0, 28, 2)
				.R2( 1, 34, 2)
				.R2( 2, 16, 2)
				.SetGold(GetChargeBase(fossilId), 10, 1);
		case FossilId.ID_1401:
		return StageEntity.Create(5000, 13, 13, 3, 70, 10)
				.R1( 0,  6, 2)
				.B2( 0,  5, 2)
				.B2( 1,  6, 2)
				.B2( 2,  7, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1402:
		return StageEntity.Create(7000, 13, 15, 3, 65, 10)
				.R1( 0,  5, 1)
				.B2( 0,  7, 2)
				.B2( 1,  5, 2)
				.B2( 2,  4, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1403:
		return StageEntity.Create(6000, 13, 17, 2, 70, 10)
				.R1( 0,  5, 2)
				.R1( 1,  8, 2)
				.B2( 0, 70, 2)
				.B2( 1, 60, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1404:
		return StageEntity.Create(7800, 13, 13, 3, 65, 10)
				.R1( 0,  5, 2)
				.R1( 1,  6, 2)
				.B2( 0, 49, 2)
				.B2( 1, 20, 2)
				.B2( 2,  4, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1405:
		return StageEntity.Create(10000, 13, 17, 3, 60, 10)
				.R1( 0, 111, 0)
				.R1( 1,  38, 2)
				.R1( 2,  16, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1406:
		return StageEntity.Create(12000, 13, 17, 3, 65, 10)
				.B2( 0, 111, 2)
				.R1( 1,  14, 2)
				.R1( 2,   9, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1407:
		return StageEntity.Create(15000, 13, 17, 3, 70, 10)
				.R1( 0,  86, 2)
				.R2( 0,  25, 2)
				.R1( 1,  26, 2)
				.R2( 1,  18, 2)
				.R1( 2,  18, 2)
				.R2( 2,  12, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		case FossilId.ID_1408:
		return StageEntity.Create(14000, 13, 15, 3, 75, 10)
				.R1( 0,  98, 2)
				.R1( 1,  39, 2)
				.R2( 1,  59, 2)
				.R1( 2,  98, 2)
				.SetGold(GetChargeBase(fossilId), 8, 2);
		case FossilId.ID_1409:
		return StageEntity.Create(18000, 13, 17, 3, 70, 10)
				.R1( 0,  56, 2)
				.R2( 0,  55, 2)
				.R1( 1,  85, 2)
				.R2( 1,  26, 2)
				.R1( 2, 111, 2)
				.SetGold(GetChargeBase(fossilId), 10, 2);
		}

		// Reached only when no case matched, since every case returns.
		Debug.LogErrorFormat("FossilMaster: StageEntity ({0})の設定がされていません。", fossilId);

		// Fallback stage after the log, so callers always get an object.
		return StageEntity.Create(100, 7, 7, 1, 90, 5);
	}


	/// <summary>
	/// データの設定.
	/// </summary>
	public static void SetData(int fossilId, FossilData dt)
	{
		// Upgraded before building the path, unlike Load, so an old ID reads its replacement's
		// asset.
		int id				= UpgradeId(fossilId);
		string resourcePath	= string.Format(RSC_FMT_STR, id);
        // Loaded directly rather than through Load, so the Parent links are not set here; only
        // part field values are read below.
        FossilMaster      fm= Resources.Load<FossilMaster>(resourcePath);

        if (fm == null)
        {
            // Logs the resolved path, which already uses the upgraded ID, and leaves dt unchanged.
            Debug.LogErrorFormat("FossilMaster: 「{0}」が存在していません。", resourcePath);
			return;
        }



        // Arguments are positional, so the order has to match FossilData.SetData. The static
        // lookups each upgrade fossilId again, and GetStagePieceEntity builds the piece dictionary
        // if nothing has yet.
        dt.SetData
		(
			GetGroup(fossilId),
            fm.PartCnt,
            GetStandType(fossilId),
            fm.Kind,
            fm.Direction,
            fm.OffsetPosition,
			fm.CollectionOffsetPosition,
			GetChargeBase(fossilId),
			GetStageEntity(fossilId),
			GetStagePieceEntity(fossilId)
		);

		// パーツリストの存在チェック.
		if (0 < fm.PartList.Count)
		{
			// count walks fm.PartList while index walks dt.PartList; both lists are read in the
			// same Id order.
			int count = 0;

			for (int index = 0; index < dt.PartList.Count; ++index)
			{
				FossilPartData dtPart = dt.PartList[index];
				// count stays below fm.PartList.Count here, because the list is non-empty on entry
				// and the loop breaks as soon as count reaches its size.
				FossilPartMaster  mst = fm.PartList[count];



				// Only a match advances the master side. With dt Ids [1, 2, 3] and master Ids [1,
				// 3]: 1 matches (count 1), 2 is skipped against 3, 3 matches (count 2), then the
				// loop breaks.
				if (dtPart.Id == mst.Id)
				{
					dtPart.SetData(string.Empty, mst.Rare, mst.Position, mst.Pattern);
					count++;

					// Stops once every master part is used; any remaining dt parts are left as
					// they are.
					if (fm.PartList.Count <= count) break;
				}
			}
		}
	}


	/// <summary>
	/// Maps eight legacy IDs to their current ones; every other value, known or not, is returned
	/// unchanged and later hits each lookup's own fallback.
	/// </summary>
	static public int UpgradeId(int fossilId)
	{
		switch ((FossilId)(fossilId))
		{
			case FossilId.ID_121_OLD:	return (int)FossilId.ID_1201;
			case FossilId.ID_122_OLD:	return (int)FossilId.ID_1202;
			case FossilId.ID_123_OLD:	return (int)FossilId.ID_1203;
			case FossilId.ID_124_OLD:	return (int)FossilId.ID_1204;
			case FossilId.ID_125_OLD:	return (int)FossilId.ID_1205;
			case FossilId.ID_126_OLD:	return (int)FossilId.ID_1206;
			case FossilId.ID_131_OLD:	return (int)FossilId.ID_1301;
			case FossilId.ID_132_OLD:	return (int)FossilId.ID_1302;
		}

		return fossilId;
	}
}
