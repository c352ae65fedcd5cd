/*
 * Base of every persisted single value. It carries the Key, Title, the set and init flags and the
 * completion callbacks, and its default Load and Save overloads only report whether the value is
 * enabled. Subclasses call these first and return early on false, so a value created without
 * InitData is never read or written. InitData also registers the value with a DataValueController,
 * whose loop later drives each value's Load and Save.
 */
using System;

/**
 * 
 * 単体の文字・数値データクラス：セーブ＆ロードを簡潔したクラス。
 * 
 */
public abstract class DataValue {

	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	public bool		DataEnable;
	/// <summary>
	/// Set by the subclasses' Value setters; nothing in these classes clears it.
	/// </summary>
	protected bool	_isSet;
	protected bool	_isInit;
	public Action	OnLoadComplete;
	public Action	OnSaveComplete;

	////////////////////////////////////////////////////////
	// プロパティ
	////////////////////////////////////////////////////////
	public virtual bool IsSet {
		get { return _isSet; }
	}

	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	public string	Key		= string.Empty;
	public string	Title	= string.Empty;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected DataValue() {
	}

	public bool InitData( string key, ref DataValueController ctl ) {
		// A second call is ignored and returns false, so the first key and controller registration
		// stay in place.
		if( _isInit ) { return false; }
		Key				= key;
		// 変数管理クラスに登録
		if( ctl != null ) { ctl.Add( this ); }
		DataEnable		= true;
		_isInit		= true;
		return true;
	}

	public static string CombineKeys( params string[] keys ) {
		string ret = string.Empty;
		for( int i=0; i<keys.Length; i++ ) {
			// The separator is skipped while the result is still empty, so CombineKeys("", "x")
			// gives "x" and CombineKeys("a", "b") gives "a_b", while an empty middle key gives
			// "a__b".
			if( 0 < ret.Length ) { ret += "_"; }
			ret += keys[i];
		}
		return ret;
	}

	/**
	 * ファイルから読み込み
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public virtual bool Load( IVarId dt, string fileName ) {
		if( !DataEnable ) { return false; }
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public virtual bool Save( IVarId dt, string fileName ) {
		if( !DataEnable ) { return false; }
		return true;
	}
	/**
	 * ファイルから読み込み
	 * @param	reader	ES2Readerのインスタンス
	 */
	public virtual bool Load( IVarId dt, ES2Reader reader ) {
		if( !DataEnable ) { return false; }
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	writer	ES2Writerのインスタンス
	 */
	public virtual bool Save( IVarId dt, ES2Writer writer ) {
		if( !DataEnable ) { return false; }
		return true;
	}

	/**
	 * データ値を文字型に変換する。デバッグ用
	 */
	public virtual string ToValueString() {
		return string.Empty;
	}
}
