using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// レベル情報
/// </summary>
public class LevelData : InfoData
{
	/// <summary>
	/// レベル
	/// </summary>
	public IntValue Level { get; protected set; }

	/// <summary>
	/// レベルアップに必要な参照
	/// </summary>
	public LevelAmount TargetAmount { get; set; }

	/// <summary>
	/// リリースフラグ
	/// </summary>
	public override bool IsRelease
	{
		// A level is released only when a positive maximum has been set; the constructor leaves
		// Max unset.
		get { return 0 < Level.Max; }
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected LevelData(int level)
	{
		Level = IntValue.Create(level);
		Level.Min = 0;
		TargetAmount = LevelAmount.Create(LevelAmountType.GOLD, 0);
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static LevelData Create(int level)
	{
		// The object initializer sets Level.Value again after the constructor, so the value passes
		// through any range the constructor applied.
		return new LevelData(level)
		{
			Level =
			{
				Value = level
			}
		};
	}

	/// <summary>
	/// 次の情報
	/// </summary>
	public LevelData Next
	{
		get
		{
			int nextLv = Level.Value + 1;
			// 設定された最大値務より多ければ無効にする
			if (Level.Max < nextLv)
				return null;
			// ノードがあってキャッシュされていれば返す
			if (_nextDt != null && _nextDt.Level.Value == nextLv)
				return _nextDt;
			// ノードがない場合は生成
			_nextDt = CreateNext(nextLv);
			return _nextDt;
		}
	}

	/// <summary>
	/// 次の情報
	/// </summary>
	private LevelData _nextDt;

	/// <summary>
	/// 次の情報
	/// </summary>
	public bool IsNext
	{
		get { return Next != null; }
	}

	/// <summary>
	/// 次の情報の生成
	/// </summary>
	protected virtual LevelData CreateNext(int level)
	{
		var res = Create(level);
		// The new node inherits Max so the chain stops at the same cap; subclasses overriding
		// CreateNext must carry it over too.
		res.Level.Max = Level.Max;
		return res;
	}

	/// <summary>
	/// レベルアップが可能か
	/// </summary>
	public virtual bool IsLevelup()
	{
		var next = Next;
		if (next == null)
			return false;
		return next.TargetAmount.CanUse();
	}

	/// <summary>
	/// レベルを上げる（内包も操作）
	/// </summary>
	public virtual bool Levelup()
	{
		if (!IsLevelup())
			return false;

		var next = Next;
		// IsLevelup only checks that the cost can be paid; Use may still fail, and then the level
		// stays unchanged.
		if (!next.TargetAmount.Use())
			return false;

		// The level changes before SetData and OnUpdate, so listeners see the new level and its
		// next cost.
		Level.Value = next.Level.Value;
		// 必要情報を次のデータから取得
		SetData(next);
		OnUpdate.Invoke(this);
		return true;
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public virtual void SetData(LevelData dt)
	{
		TargetAmount = dt.TargetAmount;
	}
}

/// <summary>
/// レベル情報
/// </summary>
public abstract class LevelData<T> : LevelData where T : LevelData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected LevelData(int level) : base(level)
	{
	}

	/// <summary>
	/// 次の情報
	/// </summary>
	public new T Next
	{
		// The as-cast returns null both at the top level and if CreateNext builds a type other
		// than T.
		get { return base.Next as T; }
	}
}
