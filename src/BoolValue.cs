/*
 * Stores a true/false flag as an int of 1 or 0 passed through _protector.Mask. It persists the
 * flag either to EncPlayerPrefs as an int under a combined key or through an ES2 reader and
 * writer. Create builds a free-standing value; CreateData also gives it a key and registers it
 * with a DataValueController, which is what enables Load and Save.
 */
using UnityEngine;

/**
 * 
 * Bool値を扱うクラス
 * 
 */
public class BoolValue : DataValue {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected DataProtector	_protector	= new DataProtector();
	private int				_value		= 0;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected BoolValue() {
	}

	/**
	 * プロパティ
	 */
	public bool Value {
		get {
			// Any unmasked stored number other than zero reads as true.
			return !(_protector.Mask( _value ) == 0);
		}
		set {
			int val	= value ? 1 : 0;
			_value		= _protector.Mask( val );
			_isSet	= true;
		}

	}

	/**
	 * コンストラクタ
	 */
	public static BoolValue Create( bool value, string title = "" ) {
		return new BoolValue() { Value = value, Title = title, };
	}

	/**
	 * コンストラクタ
	 */
	public static BoolValue CreateData( bool value, string key, ref DataValueController ctl ) {
		// Title stays empty here; only the key and the controller registration are added.
		BoolValue ret = Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 他の値を数値セットする
	 */
	public virtual void Set( BoolValue val ) {
		Value			= val.Value;
		// Unlike BaseValue.Set, this copies the Title as well as the flag.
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
		// The current flag, as 1 or 0, is the fallback when nothing is stored under the path.
		int val		= EncPlayerPrefs.GetInt( path, Value?1:0 );
		// Only a stored 1 reads back as true; 0 or any other number becomes false.
		Value	= val == 1;
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		EncPlayerPrefs.SetInt( path, Value?1:0 );
		return true;
	}
	/**
	 * ファイルから読み込み
	 * @param	reader	ES2Readerのインスタンス
	 */
	public override bool Load( IVarId dt, ES2Reader reader ) {
		if( !base.Load( dt, reader ) ){ return false; }
		Value	= Data.GetVars( dt, reader, Key, Value );
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	writer	ES2Writerのインスタンス
	 */
	public override bool Save( IVarId dt, ES2Writer writer ) {
		if( !base.Save( dt, writer ) ){ return false; }
		Data.SetVars( dt, writer, Key, Value );
		return true;
	}
}
