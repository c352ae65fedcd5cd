/*
 * Long version of BaseValue and the storage behind LongAmountData's amounts. The bounds default to
 * the full long range, and Value, RawValue, Min and Max pass through _protector.Mask on every
 * access. For prefs it saves the value as a decimal string and parses it back, and ES2 persistence
 * comes from BaseValue.
 */
using UnityEngine;
using System;

/**
 * 
 * Long値を扱うクラス
 * 
 */
public class LongValue : BaseValue<long> {
	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected LongValue() {
		Min	= long.MinValue;
		Max	= long.MaxValue;
	}

	/**
	 * プロパティ
	 */
	public override long Value {
		get {
			if( IsLimit ) {
				// Clamps with Math.Max and then Math.Min: with Min 0 and Max 50, -5 becomes 0 and
				// 80 becomes 50. If Min exceeds Max, the result is Max.
				return Math.Min( Math.Max( _protector.Mask( base.Value ), Min ), Max );
			} else {
				return _protector.Mask( base.Value );
			}
		}
		set {
			base.Value	= _protector.Mask( value );
			_isSet	= true;
		}
	}

	public override long RawValue {
		get {
			return _protector.Mask( base.Value );
		}
	}

	/**
	 * プロパティ
	 */
	public override long Min {
		get { return _protector.Mask( base.Min ); }
		set { base.Min = _protector.Mask( value ); }
	}
	/**
	 * プロパティ
	 */
	public override long Max {
		get { return _protector.Mask( base.Max ); }
		set { base.Max = _protector.Mask( value ); }
	}

	/**
	 * プロパティ
	 */
	public override bool IsMax {
		// Reads the clamped Value, so while the limit is on this is true once the stored value
		// reaches Max.
		get { return Max <= Value; }
	}

	/**
	 * コンストラクタ
	 */
	public static LongValue Create( long value ) {
		// No title is taken, so Title stays empty.
		return new LongValue() { Value = value, };
	}

	/**
	 * コンストラクタ
	 */
	public static LongValue CreateData( long value, string key, ref DataValueController ctl ) {
		LongValue ret = Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 最小値から最大値で有効かどうか(long)
	 */
	public override bool IsInclude( long value ) {
		return Min <= value && value <= Max;
	}
	/**
	 * 値の加算
	 * @params	val	加算する値（継承型）
	 */
	public virtual void Add( LongValue val ) {
		// The clamped read plus the addend is stored unclamped. Percent adds without bounds.
		Value			+= val.Value;
		Percent			+= val.Percent;
	}
	/**
	 * 値の減算
	 * @params	val	減算する値（継承型）
	 */
	public virtual void Sub( LongValue val ) {
		Value			-= val.Value;
		Percent			-= val.Percent;
	}

	////////////////////////////////////////////////////////
	// オーバーライドメソッド
	////////////////////////////////////////////////////////
	/**
	 * ファイルから読み込み
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Load( IVarId dt, string fileName ) {
		if( !base.Load( dt, fileName ) ){ return false; }

		// EncPlayerPrefsから読み込み
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// The current value's text is the fallback when nothing is stored.
		string value	= EncPlayerPrefs.GetString( path, Value.ToString() );

		// キャスト
		long temp		= 0;
		// A stored string that fails to parse, including one beyond the long range, leaves Value
		// unchanged.
		bool isSet		= long.TryParse( value, out temp );
		if( isSet ) { Value = temp; }

		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		// EncPlayerPrefsに保存
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// Saves the clamped Value, not RawValue, so with the limit on an out-of-range number is
		// written at its bound.
		EncPlayerPrefs.SetString( path, Value.ToString() );
		return true;
	}
}
