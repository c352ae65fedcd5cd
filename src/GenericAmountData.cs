/*
 * Tracks one resource amount of numeric type T, together with the part bought through purchases
 * and the lifetime totals, and loads or saves them through the inherited controller _dtCtl. The
 * arithmetic goes through the abstract CalcAdd, CalcSub, CalcMin, CalcMax and IsLessThan, so one
 * class serves any numeric type. Add raises the amounts and caps them at _amountMax or
 * _totalAmountMax; Use subtracts only after CanUse agrees; LastChangeAmount records the signed
 * change. The constructor starts every bound at zero, so Add caps everything at zero until a
 * subclass raises the maxima.
 */
using System;
using UnityEngine;

/// <summary>
/// ジェネリッククラス：クラス毎（int/long/etc）に、1軸分のデータを持つ
/// </summary>
/// <typeparam name="T">プリミティブ型</typeparam>
public abstract class GenericAmountData<T> : InfoData, ISave, ISecurityData where T : struct {
	////////////////////////////////////////////////////////
	// オーバーライドして実装
	////////////////////////////////////////////////////////
	/**
	 * 加算(+)
	 */
	protected abstract T CalcAdd(T a, T b);
	/**
	 * 減算(-)
	 */
	protected abstract T CalcSub(T a, T b);
	/**
	 * 比較(<)
	 */
	protected abstract T CalcMin(T a, T b);
	/**
	 * 比較(>)
	 */
	protected abstract T CalcMax(T a, T b);
	/**
	 * 比較(<)
	 */
	protected abstract bool IsLessThan(T a, T b);

	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected T	_amountMin;
	/// <summary>
	/// Caps Amount and PurchaseAmount in Add; _totalAmountMax caps the two totals.
	/// </summary>
	protected T	_amountMax;
	protected T	_totalAmountMax;

	public string	Unit = string.Empty;
	public string	AmountFormat = "{0}{1}";
	public Func<T, string> OnAmountString;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected GenericAmountData( int id ) {
		// The security id registered next uses the key that DataValueController.Save skips, so
		// Load reads it but Save never writes it.
		InitData( "amount", Constants.DATA_PASS, id );

		// セキュリティID
		SecurityId					= IntValue.CreateData( 0, SecurityControlData.KEY_SECURITY_ID, ref _dtCtl );

		// 置き換え
		T zero		= default(T);

		// default(T) is zero for numeric T; subclass constructors run after this one and can
		// replace these bounds.
		LastChangeAmount	= zero;
		_amountMin			= zero;
		_amountMax			= zero;
		_totalAmountMax		= zero;
	}

	////////////////////////////////////////////////////////
	// プロパティ
	////////////////////////////////////////////////////////
	public IntValue		SecurityId { get; protected set; }
	public virtual T	Amount { get; protected set; }
	public virtual T	PurchaseAmount { get; protected set; }
	public T			LastChangeAmount { get; protected set; }

	// 総数
	public virtual T	TotalAmount { get; protected set; }
	public virtual T	TotalPurchaseAmount { get; protected set; }

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	public bool CanUse( T amount ) {
		// 使った後の数を出す
		if( IsLessThan( CalcSub( Amount, amount ), _amountMin ) ) {
			// With Amount 100 and _amountMin 0, a use of 150 gives 100 - 150 = -50, below the
			// minimum, so this returns false; a use of 100 leaves 0 and is allowed.
			return false;
		}
		return true;
	}

	/**
	 * 値の追加
	 * @params	amount		数値
	 * @params	isPurchase	課金かどうか
	 */
	public virtual void Add( T amount, bool isPurchase = false ) {
		// 最大値や最小値も考慮
		Amount				= CalcMin( CalcAdd( Amount, amount ), _amountMax );
		// The total has its own cap and is never reduced by Use.
		TotalAmount			= CalcMin( CalcAdd( TotalAmount, amount ), _totalAmountMax );
		if( isPurchase ) {
			// The purchased part grows only for purchases and shares Amount's cap.
			PurchaseAmount = CalcMin( CalcAdd( PurchaseAmount, amount ), _amountMax );
			TotalPurchaseAmount	= CalcMin( CalcAdd( TotalPurchaseAmount, amount ), _totalAmountMax );
		}
		// Records the requested amount even when the cap cut it: Amount 900 with a cap of 1000
		// plus 200 leaves Amount at 1000 but LastChangeAmount at 200.
		LastChangeAmount	= amount;
	}

	/**
	 * 値の消費
	 * @params	amount		数値
	 */
	public virtual bool Use( T amount ) {
		// 消費できるかどうか
		bool canUse	= CanUse( amount );
		if( canUse ) {
			Amount			= CalcSub( Amount, amount );
			// The purchased part is reduced by the full amount but floored at zero, so
			// PurchaseAmount 30 after a use of 50 becomes 0.
			PurchaseAmount	= CalcMax( CalcSub( PurchaseAmount, amount ), default(T) );
			// Stored as zero minus the amount, so a use of 50 records -50.
			LastChangeAmount	= CalcSub( default(T), amount );
		}
		return canUse;
	}

	/**
	 * 文字に変換して返す
	 * @params	isUnit	単位（ユニットが登録されていれば）も含める場合はtrue。基本はプロパティ：Amountを取得する。
	 */
	public virtual string GetAmountString( bool isUnit = true ) {
		return GetAmountString( Amount, isUnit );
	}
	/**
	 * 引数で指定した値を文字に変換して返す
	 * @params	amount	他の変数で調べた値
	 * @params	isUnit	単位（ユニットが登録されていれば）も含める場合はtrue。
	 */
	public virtual string GetAmountString( T amount, bool isUnit = true ) {
		if( OnAmountString == null ) {
			// With AmountFormat "{0}{1}" and Unit "G", 120 becomes "120G"; isUnit false drops the
			// unit.
			return string.Format( AmountFormat, amount, isUnit ? Unit : string.Empty );
		} else {
			return string.Format( AmountFormat, OnAmountString( amount ), isUnit ? Unit : string.Empty );
		}
	}

	////////////////////////////////////////////////////////
	// ISaveメソッド
	////////////////////////////////////////////////////////
	/**
	 * ファイル読み込み
	 */
	public void Load() {
		// PlayerPrefsから読み込み確認
		if( DataManager.Instance.IsPrefsSave ) {
			// Prefs mode ignores the ES2 file. Otherwise the ES2 file is read only when it exists,
			// and when neither applies the current values stay.
			_dtCtl.Load( GetFileName( true ) );
		} else if( ES2.Exists( GetFileName( false ) ) ) {
			using( ES2Reader reader = ES2Reader.Create(GetFileSetting()) ) {
				_dtCtl.Load( reader );
				if( DataManager.IsDebug ) { Debug.Log("AmountData: データを読み込みました。"); }
			}
		}
	}

	/**
	 * ファイル保存
	 */
	public void Save() {
		// Always writes through prefs, whatever IsPrefsSave says, so this class only reads ES2
		// data and never writes it.
		_dtCtl.Save( GetFileName( true ) );
		if( DataManager.IsDebug ) { Debug.Log("GameData: データを保存しました。"); }
	}
}
