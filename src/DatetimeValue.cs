/*
 * Holds a DateTime, starting at DateTime.MinValue, and persists it either as a tick-count string
 * in EncPlayerPrefs or through the ES2 reader and writer. The factory methods follow the other
 * value types: Create sets the value and title, and CreateData adds the key and controller
 * registration that enable Load and Save.
 */
using UnityEngine;
using System;

/**
 * 
 * DateTime値を扱うクラス
 * 
 */
public class DatetimeValue : DataValue {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	private DateTime	_value = DateTime.MinValue;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected DatetimeValue() {
	}

	/**
	 * プロパティ
	 */
	public DateTime Value {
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
	public static DatetimeValue Create( DateTime value, string title = "" ) {
		return new DatetimeValue() { Value = value, Title = title, };
	}

	/**
	 * コンストラクタ
	 */
	public static DatetimeValue CreateData( DateTime value, string key, ref DataValueController ctl ) {
		DatetimeValue ret = DatetimeValue.Create( value );
		ret.InitData( key, ref ctl );
		return ret;
	}

	/**
	 * 他の値を数値セットする
	 */
	public virtual void Set( DatetimeValue val ) {
		// Copies the Title as well as the instant.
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
		// The current ticks are the fallback, so a missing entry reloads the same instant.
		string val		= EncPlayerPrefs.GetString( path, this.Value.Ticks.ToString() );

		// キャスト
		long ticks		= 0;
		// A string that does not parse as a long leaves Value untouched.
		bool isSet		= long.TryParse( val, out ticks );
		if( isSet ) {
			// Ticks carry no kind, so the result is marked Utc whatever kind the saved value had;
			// a local 9:00 comes back as 9:00 Utc.
			Value	= new DateTime( ticks, DateTimeKind.Utc );
		}

		return true;
	}
	/**
	 * ファイルに保存
	 * @param	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public override bool Save( IVarId dt, string fileName ) {
		if( !base.Save( dt, fileName ) ){ return false; }
		string path	= DataValue.CombineKeys( fileName, dt.CreateVarId( Key ) );
		// Read from the field directly; a tick is a 100-nanosecond interval.
		long ticks		= _value.Ticks;
		EncPlayerPrefs.SetString( path, ticks.ToString() );
		return true;
	}
	/**
	 * ファイルから読み込み
	 * @param	reader	ES2Readerのインスタンス
	 */
	public override bool Load( IVarId dt, ES2Reader reader ) {
		if( !base.Load( dt, reader ) ){ return false; }
		// ES2ファイルから読み込み
		Value			= Data.GetVars( dt, reader, Key, Value );
		return true;
	}
	/**
	 * ファイルに保存
	 * @param	writer	ES2Writerのインスタンス
	 */
	public override bool Save( IVarId dt, ES2Writer writer ) {
		if( !base.Save( dt, writer ) ){ return false; }
		// ES2ファイルに保存
		Data.SetVars( dt, writer, Key, _value );
		return true;
	}
}
