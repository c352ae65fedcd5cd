/*
 * Keeps a list of DataValue objects that belong to one IVarId target and loads or saves them as a
 * group, through either the prefs overloads or an ES2 reader. Values join the list through
 * DataValue.InitData, so the list order is registration order and each value is handled once.
 * After each value the controller runs that value's completion callback and appends its key and
 * ToValueString text to a log. The logs are static, so they gather text from every controller
 * until ClearLog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 
 * 他の変数に参照させて制御するクラス
 * 
 */
public class DataValueController {
	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected IVarId		_targetDt;
	protected List<DataValue>	_list		= new List<DataValue>();
	protected static string	_loadStr	= string.Empty;
	protected static string	_saveStr	= string.Empty;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected DataValueController() {
	}

	/**
	 * Data型のデータクラスから
	 */
	public static DataValueController Create( Data dt ) {
		// Only a Data can become the target here, though the field is typed as IVarId.
		return new DataValueController() { _targetDt = dt, };
	}

	public void Add( DataValue val ) {
		// Duplicate adds are ignored, so each value loads and saves once per pass.
		if( !_list.Contains( val ) ) {
			_list.Add( val );
		}
	}
	public void Remove( DataValue val ) {
		if( _list.Contains( val ) ) {
			_list.Remove( val );
		}
	}

	/**
	 * ログクリア
	 */
	public static void ClearLog() {
		_loadStr		= string.Empty;
		_saveStr		= string.Empty;
	}
	public static void OutputLoadLog() {
	}
	public static void OutputSaveLog() {
	}

	/**
	 * 読み込み
	 * @params	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public void Load( string fileName, bool isLog = true ) {
		string log	= string.Format("\n[Prefs] {0} (id: {1})\n", _targetDt.GetType().Name, _targetDt.Id );
		for( int i=0; i<_list.Count; i++ ) {
			// Each value receives an empty file name, so CombineKeys reduces its prefs path to the
			// var id alone. A value that is not enabled returns false and gets neither a callback
			// nor a log line.
			if( _list[i].Load( _targetDt, string.Empty ) ) {
				if( (_list[i].OnLoadComplete != null) ) {
					_list[i].OnLoadComplete();
				}
				string key	= _targetDt.CreateVarId( _list[i].Key );
				log += string.Format( "{0}: {1}\n", key, _list[i].ToValueString() );
			}
		}
		if( isLog ) {
			// The log text is built either way; it is appended to the static log only when isLog
			// is true.
			_loadStr += log;
		}
	}
	/**
	 * 読み込み
	 * @params	reader	ES2Readerクラス
	 */
	public void Load( ES2Reader reader, bool isLog = true ) {
		string log	= string.Format("\n{0} (id: {1})\n", _targetDt.GetType().Name, _targetDt.Id );
		for( int i=0; i<_list.Count; i++ ) {
			// The result is not checked here, so OnLoadComplete and the log line run even for
			// values that skipped loading.
			_list[i].Load( _targetDt, reader );
			// 読み込み後処理
			if( (_list[i].OnLoadComplete != null) ) {
				_list[i].OnLoadComplete();
			}
			log += string.Format( "  {0}: {1}\n", _targetDt.CreateVarId( _list[i].Key ), _list[i].ToValueString() );
		}
		if( isLog ) {
			_loadStr += log;
		}
	}
	/**
	 * 保存
	 * @params	fileName	ファイル名（ES2 or PlayerPrefs）
	 */
	public void Save( string fileName, bool isLog = true ) {
		string log	= string.Format("\n[Prefs] {0} (id: {1})\n", _targetDt.GetType().Name, _targetDt.Id );
		for( int i=0; i<_list.Count; i++ ) {
			// セキュリティは保存させない処理
			if( _list[i].Key == SecurityControlData.KEY_SECURITY_ID ){ continue; }
			if( _list[i].Save( _targetDt, string.Empty ) ) {
				if( (_list[i].OnSaveComplete != null) ) {
					_list[i].OnSaveComplete();
				}
				string key	= _targetDt.CreateVarId( _list[i].Key );
				log += string.Format( "{0}: {1}\n", key, _list[i].ToValueString() );
			}
		}
		if( isLog ) {
			_saveStr	+= log;
		}
	}
}
