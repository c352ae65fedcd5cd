/*
 * Holds a struct value, in practice an int or an enum, and saves it as an int through either
 * EncPlayerPrefs or an ES2 reader and writer. Each persistence path boxes Value and unboxes it to
 * int, then unboxes the loaded int back to T. T must therefore be int or an enum whose underlying
 * type is int; any other T throws InvalidCastException at these casts.
 */
using UnityEngine;

/**
 * 
 * 列挙型（今の所int）用データクラス
 * 
 */
public class EnumValue<T> : DataValue where T : struct {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected DataProtector	_protector	= new DataProtector();
	private T				_value		= default(T);

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected EnumValue() {
	}

	/**
	 * プロパティ
	 */
	public virtual T Value {
		get {
			return _value;
		}
		set {
			_value		= value;
			_isSet	= true;
		}

	}

	/**
	 * コンストラクタ
	 */
	public static EnumValue<T> Create( T value, string title = "" ) {
		// Title is set only by this factory; CreateData passes none.
		return new EnumValue<T>() { Value = value, Title = title, };
	}
	/**
	 * コンストラクタ
	 */
	public static EnumValue<T> CreateData( T value, string key, ref DataValueController ctl ) {
		EnumValue<T> ret = EnumValue<T>.Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 他の値を数値セットする
	 */
	public virtual void Set( EnumValue<T> val ) {
		// Copies the Title as well as the value.
		Value			= val.Value;
		Title			= val.Title;
	}

	////////////////////////////////////////////////////////
	// オーバーライドメソッド
	////////////////////////////////////////////////////////
	/**
	 * データを文字型に変換する。デバッグ用
	 */
	public override string ToValueString() {
		return Value.ToString();
	}

	/**
	 * ファイルから読み込み
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Load( IVarId dt, string fileName ) {
		if( !base.Load( dt, fileName ) ){ return false; }

		// EncPlayerPrefsから読み込み
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// The CLR allows a boxed enum to be unboxed to its underlying type, which is what makes
		// this cast work for int-based enums.
		int val		= EncPlayerPrefs.GetInt( path, (int)(object)Value );
		// The loaded int becomes T the same way, so a stored 2 turns into the enum value 2 even if
		// no member declares it.
		Value	= (T)(object)val;
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		EncPlayerPrefs.SetInt( path, (int)(object)Value );
		return true;
	}
	/**
	 * ファイルから読み込み
	 * @param	reader	ES2Readerのインスタンス
	 */
	public override bool Load( IVarId dt, ES2Reader reader ) {
		if( !base.Load( dt, reader ) ){ return false; }
		int val	= Data.GetVars( dt, reader, Key, (int)(object)Value );
		Value	= (T)(object)val;
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	writer	ES2Writerのインスタンス
	 */
	public override bool Save( IVarId dt, ES2Writer writer ) {
		if( !base.Save( dt, writer ) ){ return false; }
		Data.SetVars( dt, writer, Key, (int)(object)Value );
		return true;
	}
}
