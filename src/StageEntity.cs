/*
 * Describes one dig stage: its price, grid size, layers and gold, plus a shuffled bag of booleans.
 * Create builds the base entity with gold at zero. R1, R2, B2 and SetGold can then be chained onto
 * it, because each returns the same instance. SecondNotOwn draws from the bag in order and
 * reshuffles it when it runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ情報
/// </summary>
public class StageEntity
{
	/// <summary>
	/// 発掘価格
	/// </summary>
	public int DigPrice = 100;

	/// <summary>
	/// X軸
	/// </summary>
	public int LengthX = 5;

	/// <summary>
	/// Y軸
	/// </summary>
	public int LengthY = 5;

	/// <summary>
	/// レイヤー
	/// </summary>
	public int Layer = 1;

	/// <summary>
	/// ゴールド
	/// </summary>
	public int Gold = 10;

	/// <summary>
	/// ゴールドの数（固定の値だが、設定値）
	/// </summary>
	protected IntValue _goldCnt = IntValue.Create(0);

	/// <summary>
	/// ゴールドの数（ランタイム用）
	/// </summary>
	public int GoldCnt
	{
		// Draws a fresh random count between the configured Min and Max on every read, so two
		// reads can differ. Create sets both bounds to 0, and SetGold widens the range.
		get { return Utils.GetRandom(_goldCnt.Min, _goldCnt.Max); }
	}

	/// <summary>
	/// 自分確定率
	/// </summary>
	public int NotOwnPercent = 100;

	/// <summary>
	/// 自分確定用
	/// </summary>
	protected List<bool> _notOwnList = new List<bool>();

	/// <summary>
	/// 自分確定用
	/// </summary>
	protected int _notOwnIdx = -1;

	/// <summary>
	/// スタミナ報酬
	/// </summary>
	public int RewardStamina = 5;

	/// <summary>
	/// レイヤーリスト
	/// </summary>
	protected List<StageLayerEntity> _layerList = new List<StageLayerEntity>();


	/// <summary>
	/// Matches on each layer's Idx rather than its list position, and returns null when none
	/// matches.
	/// </summary>
	public StageLayerEntity GetLayer(int idx)
	{
		for (int i = 0; i < _layerList.Count; i++)
		{
			if (_layerList[i].Idx == idx)
				return _layerList[i];
		}
		return null;
	}

	/// <summary>
	/// インスタンス化
	/// </summary>
	public static StageEntity Create(
		int digPrice, int lengthX, int lengthY, int layer, int notOwnPercent, int rewardStamina)
	{
		StageEntity et = new StageEntity();
		et.DigPrice = digPrice;
		et.LengthX = lengthX;
		et.LengthY = lengthY;
		et.Layer = layer;
		et.Gold = 0;
		et._goldCnt.Value = 0;
		et._goldCnt.Min = 0;
		et._goldCnt.Max = 0;
		et.NotOwnPercent = notOwnPercent;
		et.RewardStamina = rewardStamina;
		for (int i = 0; i < layer; i++)
		{
			et._layerList.Add(StageLayerEntity.Create(i));
		}

		// 自分確定設定
		int ratioCnt = Mathf.RoundToInt(Mathf.Max(et.NotOwnPercent - 50, 0) / 5.0f);
		// とりあえず10固定
		for (int i = 0; i < 10; i++)
		{
			// The bag always holds 10 entries, of which round(max(NotOwnPercent - 50, 0) / 5) are
			// true: 100 gives 10, 75 gives 5, 72 gives round(4.4) = 4, and 50 or less gives none.
			// Values above 100 still fill at most the 10 slots.
			if (i < ratioCnt)
			{
				et._notOwnList.Add(true);
			}
			else
			{
				et._notOwnList.Add(false);
			}
		}
		et._notOwnList.Shuffle();

		return et;
	}

	public StageEntity R1(int layerIdx, int cnt, int range = 2)
	{
		StageLayerEntity layerEt = GetLayer(layerIdx);
		// A missing layer only logs an error and still returns this, so a chain of calls keeps
		// going.
		if (layerEt == null)
		{
			Debug.LogError("レイヤーが設定されていません。");
			return this;
		}
		// The layer gets the range cnt..cnt + range; with the default range of 2 and cnt 3, that
		// is 3..5.
		layerEt.SetRock1(cnt, cnt + range);
		return this;
	}

	public StageEntity R2(int layerIdx, int cnt, int range = 2)
	{
		StageLayerEntity layerEt = GetLayer(layerIdx);
		if (layerEt == null)
		{
			Debug.LogError("レイヤーが設定されていません。");
			return this;
		}
		layerEt.SetRock2(cnt, cnt + range);
		return this;
	}

	public StageEntity B2(int layerIdx, int cnt, int range = 2)
	{
		StageLayerEntity layerEt = GetLayer(layerIdx);
		if (layerEt == null)
		{
			Debug.LogError("レイヤーが設定されていません。");
			return this;
		}
		layerEt.SetBlock2(cnt, cnt + range);
		return this;
	}

	public StageEntity SetGold(int gold, int goldCntMin, int range = 2)
	{
		Gold = gold;
		// The gold count range runs from goldCntMin to goldCntMin + range; for example, 2 with the
		// default range of 2 gives 2..4.
		_goldCnt.Min = goldCntMin;
		_goldCnt.Max = goldCntMin + range;
		return this;
	}

	/// <summary>
	/// 化石の自分が確定していれば、trueを返す
	/// </summary>
	public bool FirstNotOwn()
	{
		// Returns true without touching the bag.
		return true;
	}

	/// <summary>
	/// 化石の自分が確定していれば、trueを返す
	/// </summary>
	public bool SecondNotOwn()
	{
		// The index starts at -1, so the first call reads entry 0. After the tenth call it wraps
		// to 0 and reshuffles, so each pass of 10 calls yields exactly the number of true entries
		// set up in Create.
		_notOwnIdx++;
		if (_notOwnList.Count <= _notOwnIdx)
		{
			_notOwnIdx = 0;
			_notOwnList.Shuffle();
		}

		return _notOwnList[_notOwnIdx];
	}
}
