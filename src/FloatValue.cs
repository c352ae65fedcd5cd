/*
 * Float version of BaseValue. The bounds default to the full float range, and Value, RawValue, Min
 * and Max pass every read and write through _protector.Mask. Value is clamped to Min..Max only
 * when it is read with IsLimit true, so the stored number keeps any out-of-range amount. Prefs
 * load and save use EncPlayerPrefs floats, and the ES2 overloads come from BaseValue.
 */
using UnityEngine;

/**
 * 
 * Float値を扱うクラス
 * 
 */
public class FloatValue : BaseValue<float> {
	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected FloatValue() {
		// Runs after the BaseValue constructor, so the bounds are fully open before Create assigns
		// the first value.
		Min	= float.MinValue;
		Max	= float.MaxValue;
	}

	/**
	 * プロパティ
	 */
	public override float Value {
		get {
			if( IsLimit ) {
				// With Max 10, a stored 15 reads as 10 here, RawValue still returns 15, and IsMax
				// is true.
				return Mathf.Clamp( _protector.Mask( base.Value ), Min, Max );
			} else {
				return _protector.Mask( base.Value );
			}
		}
		set {
			base.Value	= _protector.Mask( value );
			_isSet	= true;
		}
	}

	public override float RawValue {
		get {
			return _protector.Mask( base.Value );
		}
	}

	/**
	 * プロパティ
	 */
	public override float Min {
		get { return _protector.Mask( base.Min ); }
		set { base.Min = _protector.Mask( value ); }
	}
	/**
	 * プロパティ
	 */
	public override float Max {
		get { return _protector.Mask( base.Max ); }
		set { base.Max = _protector.Mask( value ); }
	}

	public override bool IsMax {
		// Compares against the clamped Value, so while the limit is on this is true once the
		// stored number reaches or passes Max.
		get { return Max <= Value; }
	}

	/**
	 * コンストラクタ
	 */
	public static FloatValue Create( float value, string title = "" ) {
		return new FloatValue() { Value = value, Title = title, };
	}
	/**
	 * コンストラクタ
	 */
	public static FloatValue CreateData( float value, string key, ref DataValueController ctl ) {
		FloatValue ret = Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}


	/**
	 * 最小値から最大値で有効かどうか(float)
	 */
	public override bool IsInclude( float value ) {
		// Tests the argument against the bounds, not the current value.
		return Min <= value && value <= Max;
	}
	/**
	 * 値の加算
	 * @params	val	加算する値（継承型）
	 */
	public virtual void Add( FloatValue val ) {
		// The clamped read plus the addend is stored unclamped, so a stored 15 with Max 10 plus 1
		// keeps 11. Percent adds without bounds.
		Value			+= val.Value;
		Percent			+= val.Percent;
	}
	/**
	 * 値の減算
	 * @params	val	減算する値（継承型）
	 */
	public virtual void Sub( FloatValue val ) {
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
		// The fallback is the current Value, already clamped.
		Value	= EncPlayerPrefs.GetFloat( path, Value );
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// Writes the clamped Value, not RawValue, so with the limit on an out-of-range number is
		// saved at its bound.
		EncPlayerPrefs.SetFloat( path, Value );
		return true;
	}
}
