/*
 * Long-based GenericAmountData whose amount, purchased amount and their totals live in LongValue
 * entries registered with _dtCtl under the keys "Amount", "PurchaseAmount", "TotalAmount" and
 * "TotalPurchaseAmount", so they load and save with the rest of the controller. The property
 * overrides forward to those entries, and both caps are raised to long.MaxValue. Add and Use call
 * OnUpdate after a change, and the Calc methods supply plain long arithmetic to the base class.
 */
using UnityEngine;

/// <summary>
/// Long値の資源を取り扱うクラスです。ゲーム中のお金やトレジャーピース取得などで使用を想定しています。
/// ジェネリック型のAmountData（数値の演算が可能）を比較的扱いやすくしたクラスです。
/// </summary>
public class LongAmountData : GenericAmountData<long> {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected LongValue	_amount;
	protected LongValue	_purAmount;

	protected LongValue	_totalAmount;
	protected LongValue	_totalPurAmount;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected LongAmountData( int id ) : base( id ) {
		// These registrations follow the base constructor, so the security id comes before them in
		// the controller's list.
		_amount 	= LongValue.CreateData( 0, "Amount", ref _dtCtl );
		_purAmount	= LongValue.CreateData( 0, "PurchaseAmount", ref _dtCtl );

		_totalAmount		= LongValue.CreateData( 0, "TotalAmount", ref _dtCtl );
		_totalPurAmount	= LongValue.CreateData( 0, "TotalPurchaseAmount", ref _dtCtl );

		// Replaces the zero caps set by the base constructor; without this, Add would cap every
		// amount at 0.
		_amountMax	= long.MaxValue;
		_totalAmountMax	= long.MaxValue;
	}

	////////////////////////////////////////////////////////
	// プロパティ
	////////////////////////////////////////////////////////
	public override long Amount {
		get { return _amount.Value; }
		protected set { _amount.Value = value; }
	}
	public LongValue AmountValue {
		get { return _amount; }
	}
	public override long PurchaseAmount {
		get { return _purAmount.Value; }
		protected set { _purAmount.Value = value; }
	}

	public override long TotalAmount {
		get { return _totalAmount.Value; }
		protected set { _totalAmount.Value = value; }
	}
	public override long TotalPurchaseAmount {
		get { return _totalPurAmount.Value; }
		protected set { _totalPurAmount.Value = value; }
	}

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	public static LongAmountData Create( int id ) {
		LongAmountData data = new LongAmountData( id );
		return data;
	}
	/**
	 * コンストラクタ
	 */
	public static LongAmountData CreateRelation( int id, Data parent ) {
		LongAmountData data = new LongAmountData( id );
		data.InitRelationData( parent.Prefix + "_item", id );
		return data;
	}

	////////////////////////////////////////////////////////
	// オーバーライドメソッド
	////////////////////////////////////////////////////////
	public override void Add( long amount, bool isPurchase = false ) {
		// 必ずオーバーライドメソッドを実行すること
		Add( amount, isPurchase, true );
	}

	/**
	 * 値の追加
	 * @params	amount		数値
	 * @params	isPurchase	課金もらえる量かどうか
	 * ------------------------------------------------------------------
	 */
	public void Add( long amount, bool isPurchase = false, bool isUpdate = true ) {
		// The two-argument override forwards here with isUpdate true, so callers that go through
		// the base type also trigger OnUpdate; passing false skips the notification.
		base.Add( amount, isPurchase );
		if( isUpdate ) { OnUpdate( this ); }
	}
	
	/**
	 * 消費
	 * @params	amount		減おらす数値量
	 */
	public override bool Use( long amount ) {
		bool canUse	= base.Use( amount );
		if( canUse ) {
			// Notifies only when the amount changed; a refused use leaves the state and OnUpdate
			// untouched.
			OnUpdate( this );
		}
		return canUse;
	}

	protected override long CalcAdd(long a, long b) {
		return a + b;
	}

	protected override long CalcSub(long a, long b) {
		return a - b;
	}

	protected override long CalcMin(long a, long b) {
		// Returns the smaller value, which Add uses as the cap: CalcMin(1100, 1000) is 1000.
		if( a < b ) {
			return a;
		} else {
			return b;
		}
	}

	protected override long CalcMax(long a, long b) {
		// Returns the larger value, which Use uses to floor PurchaseAmount at zero.
		if( a < b ) {
			return b;
		} else {
			return a;
		}
	}

	protected override bool IsLessThan(long a, long b) {
		return a < b;
	}
}
