/*
 * Holds one numeric value of type T together with an integer percent, minimum and maximum bounds
 * and display formats, and reads or writes the value through an ES2 reader and writer under its
 * Key. The int, long and float subclasses override Value, Min and Max so that stored data passes
 * through _protector, and they clamp reads to Min..Max while IsLimit is true; this base only keeps
 * the fields. Load and Save first defer to DataValue, so nothing is read or written until InitData
 * has enabled the value.
 */
using UnityEngine;
using System;

/**
 * 
 * 単体の数値データクラス
 * 
 */
public abstract class BaseValue<T> : DataValue where T : struct, IEquatable<T>, IComparable<T> {

	////////////////////////////////////////////////////////
	// abstract
	////////////////////////////////////////////////////////
	public abstract bool IsMax { get; }
	public abstract bool IsInclude( T value );

	////////////////////////////////////////////////////////
	// フィールド
	////////////////////////////////////////////////////////
	protected DataProtector	_protector	= new DataProtector();
	private T				_value		= default(T);
	/// <summary>
	/// Percent is kept apart from the value and goes through _protector.Mask on both read and
	/// write.
	/// </summary>
	private int				_percent	= 0;
	private T 				_max;
	private T 				_min;
	/// <summary>
	/// When true, the subclass getters clamp Value to Min..Max; the stored field itself is not
	/// clamped, so widening the bounds later exposes the number as first assigned.
	/// </summary>
	private bool			_isLimit	= true;

	public	string	ValueFormatString = "{0}";
	public	string	PercentFormatString = "{0}%";

	public Func<T, string> OnValueFormat;

	////////////////////////////////////////////////////////
	// メソッド
	////////////////////////////////////////////////////////
	/**
	 * コンストラクタ
	 */
	protected BaseValue() {
		Percent = 0;
	}

	/**
	 * プロパティ
	 * @params	Value	数値データ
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
	 * プロパティ
	 * @params	Value	数値データ
	 */
	public virtual T RawValue {
		get {
			return _value;
		}
	}

	/**
	 * プロパティ
	 * @params	Percent	％データ
	 */
	public virtual int Percent {
		get { return _protector.Mask( _percent ); }
		set {
			_percent	= _protector.Mask( value );
			_isSet	= true;
		}
	}

	/**
	 * プロパティ
	 * @params	Max	値の最大値
	 */
	public virtual T Max {
		get { return _max; }
		set { _max = value; }
	}

	/**
	 * プロパティ
	 * @params	Min	値の最小値
	 */
	public virtual T Min {
		get { return _min; }
		set { _min = value; }
	}

	/**
	 * プロパティ
	 * @params	IsLimit	Valueの値を最大最小で制限をかけるかどうか
	 */
	public bool IsLimit {
		get { return _isLimit; }
		set { _isLimit = value; }
	}

	/**
	 * 初期値状態かどうか
	 */
	public bool IsDefault() {
		// In the clamping subclasses Value is read after clamping, so with Min set to 1 a zero
		// that was never assigned reads as 1 and this returns false.
		if( !Value.Equals( default(T) ) ) { return false; }
		if( !Percent.Equals( 0 ) ) { return false; }

		return true;
	}

	/**
	 * 値をクリアする。
	 */
	public virtual void Clear() {
		// Both assignments go through the setters, so clearing also marks the value as set.
		Value	= default(T);
		Percent	= 0;
	}

	/**
	 * 値を指定して制限をかける
	 */
	public virtual void Clamp( T min, T max ) {
		// Only records the bounds; clamping happens when a subclass reads Value with IsLimit true.
		Min	= min;
		Max	= max;
	}

	/**
	 * データを文字型に変換する。デバッグ用
	 */
	public override string ToValueString() {
		string ret	= string.Empty;

		// Decided before any text is built. A zero value with a nonzero percent shows only the
		// percent: Value 0 and Percent 10 give "10%". Value 5 and Percent 10 give "5+10%", and
		// Percent -3 gives "5-3%".
		bool isAddSign = !Value.Equals( default(T) );
		if( OnValueFormat == null ) {
			ret	+= string.Format( ValueFormatString, Value );
		} else {
			ret += string.Format( ValueFormatString, OnValueFormat( Value ) );
		}
		
		// 最大値なら
		if( IsMax ) {
			ret	+= "+";
		}
		
		if( !Percent.Equals( 0 ) ) {
			string cat	= string.Empty;

			if( isAddSign ) {
				if( 0 < Percent ) {
					cat	+= "+";
				}
			} else {
				// Discards the value text, including any "+" added for IsMax, so only the percent
				// remains.
				ret	= string.Empty;
			}
			cat	+= string.Format( PercentFormatString, Percent );
			ret		+= cat;
		}
		return ret;
	}

	/**
	 * タイトルに変換して返す
	 */
	public virtual string GetTitleString( bool isRich ) {
		string ret = Title;
		if( isRich ) {
			ret	= Utils.GetColorString( ret, Constants.CLR_TITLE );
		}
		return ret;
	}

	/**
	 * 他の値を数値セットする
	 */
	public virtual void Set( BaseValue<T> val ) {
		// Copies only Value and Percent; bounds, IsLimit, formats and Title stay as they were.
		Value			= val.Value;
		Percent			= val.Percent;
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
		Data.SetVars( dt, writer, Key, Value );
		return true;
	}
}
