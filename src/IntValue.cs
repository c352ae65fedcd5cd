/*
 * Int version of BaseValue. The bounds default to the full int range, and Value, RawValue, Min and
 * Max pass through _protector.Mask on every access. Value reads are clamped with Mathf.Clamp while
 * IsLimit is true, but the stored number is kept as assigned. Prefs persistence uses
 * EncPlayerPrefs ints, and ES2 persistence comes from BaseValue.
 */
using UnityEngine;

/**
 * 
 * Int値を扱うクラス
 * 
 */
public class IntValue : BaseValue<int> {
	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected IntValue() {
		Min	= int.MinValue;
		Max	= int.MaxValue;
	}

	/**
	 * プロパティ
	 */
	public override int Value {
		get {
			if( IsLimit ) {
				// With Min 0 and Max 100, a stored 150 reads as 100 here, RawValue still gives
				// 150, and IsMax reports true.
				return Mathf.Clamp( _protector.Mask( base.Value ), Min, Max );
			} else {
				return _protector.Mask( base.Value );
			}
		}
		set {
			base.Value = _protector.Mask( value );
			_isSet	= true;
		}
	}
	public override int RawValue {
		get {
			return _protector.Mask( base.Value );
		}
	}

	public override int Min {
		get { return _protector.Mask( base.Min ); }
		set { base.Min = _protector.Mask( value ); }
	}
	public override int Max {
		get { return _protector.Mask( base.Max ); }
		set { base.Max = _protector.Mask( value ); }
	}
	public override bool IsMax {
		get { return Max <= Value; }
	}

	/**
	 * コンストラクタ
	 */
	public static IntValue Create( int value ) {
		// No title is taken, so Title stays empty.
		return new IntValue() { Value = value, };
	}
	/**
	 * コンストラクタ
	 */
	public static IntValue CreateData( int value, string key, ref DataValueController ctl ) {
		IntValue ret = Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 最小値から最大値で有効かどうか(int)
	 */
	public override bool IsInclude( int value ) {
		// Tests the argument against the bounds, not the current value.
		return Min <= value && value <= Max;
	}
	/**
	 * 値の加算
	 * @params	val	加算する値（継承型）
	 */
	public virtual void Add( IntValue val ) {
		// The clamped read plus the addend is stored unclamped, so a stored 150 with Max 100 plus
		// 5 stores 105. Percent adds without bounds.
		Value			+= val.Value;
		Percent			+= val.Percent;
	}
	/**
	 * 値の減算
	 * @params	val	減算する値（継承型）
	 */
	public virtual void Sub( IntValue val ) {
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
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// The fallback is the clamped current Value.
		Value		= EncPlayerPrefs.GetInt( path, Value );
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// Writes the clamped Value, so with the limit on an out-of-range number is saved at its
		// bound.
		EncPlayerPrefs.SetInt( path, Value );
		return true;
	}
}
