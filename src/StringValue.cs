/*
 * Holds a string, starting empty, and persists it unchanged through EncPlayerPrefs under a
 * combined key or through the ES2 reader and writer. Create sets the value and title; CreateData
 * adds the key and the controller registration that enable Load and Save. Unlike the numeric
 * types, the text is stored without any _protector.
 */
using UnityEngine;

/**
 * 
 * 文字列値を扱うクラス
 * 
 */
public class StringValue : DataValue {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	private string _value = string.Empty;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected StringValue() {
	}

	/**
	 * プロパティ
	 */
	public string Value {
		get {
			// Returns whatever was assigned, including null; IsSet becomes true on any assignment,
			// even of the same text.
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
	public static StringValue Create( string value, string title = "" ) {
		return new StringValue() { Value = value, Title = title, };
	}

	/**
	 * コンストラクタ
	 */
	public static StringValue CreateData( string value, string key, ref DataValueController ctl ) {
		StringValue ret = Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 他の値を数値セットする
	 */
	public virtual void Set( StringValue val ) {
		Value			= val.Value;
		// Copies the Title along with the text.
		Title			= val.Title;
	}

	////////////////////////////////////////////////////////
	// オーバーライドメソッド
	////////////////////////////////////////////////////////
	/**
	 * データを文字型に変換する。デバッグ用
	 */
	public override string ToValueString() {
		// Returned as is, so the controller's log shows the raw text.
		return Value;
	}

	/**
	 * ファイルから読み込み
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Load( IVarId dt, string fileName ) {
		if( !base.Load( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// The current text is the fallback, so a missing entry keeps it.
		Value	= EncPlayerPrefs.GetString( path, Value );
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		EncPlayerPrefs.SetString( path, Value );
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
