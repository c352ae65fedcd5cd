using System;
using UnityEngine;

/// <summary>
/// Base of every saved record. Owns the controller its values register into and builds their keys:
/// a value's key is CreateVarId(Key) = Prefix + "_" + Key, and Prefix is the class id or relation
/// prefix, followed by "_" + Id while IsPrefixId is on ("player_1_Level", "game_IsPlay").
/// </summary>
public abstract class Data : IVarId
{
	/// <summary>
	/// Made here, so values created in a subclass constructor register before any InitData.
	/// </summary>
	protected DataValueController _dtCtl;

	/// <summary>
	/// Key root without the id.
	/// </summary>
	protected string _prefix = string.Empty;

	protected string _fileName = string.Empty;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected Data()
	{
		_dtCtl = DataValueController.Create(this);
		IsPrefixId = true;
	}

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// Whether Id is part of the key root. Records that exist once turn it off.
	/// </summary>
	public bool IsPrefixId { get; set; }

	/// <summary>
	/// Key root of this record's values; children build theirs from it.
	/// </summary>
	public string Prefix
	{
		get { return IsPrefixId ? DataValue.CombineKeys(_prefix, Id.ToString()) : _prefix; }
	}

	/// <summary>
	/// File name of a record saved on its own (the class id unless set).
	/// </summary>
	public string FileName
	{
		get { return _fileName; }
		set { _fileName = value; }
	}

	/// <summary>
	/// 更新通知
	/// </summary>
	public virtual Action<Data> OnUpdate { get; set; } = delegate { };

	/// <summary>
	/// 初期化（単体で保存するデータ）
	/// </summary>
	protected void InitData(string classId, string passKey, int id = 0)
	{
		_prefix = classId;
		_fileName = classId;
		Id = id;
	}

	/// <summary>
	/// 初期化（親の下に保存するデータ）. May run again before each relation load or save.
	/// </summary>
	protected virtual void InitRelationData(string prefix, int id)
	{
		_prefix = prefix;
		Id = id;
	}

	/// <summary>
	/// true: the name of the PlayerPrefs root; false: the ES2 file of the record.
	/// </summary>
	public string GetFileName(bool isPrefs)
	{
		string name = string.IsNullOrEmpty(_fileName) ? Prefix : _fileName;
		return isPrefs ? name : name + ".txt";
	}

	/// <summary>
	/// ES2 settings of the record's file.
	/// </summary>
	protected ES2Settings GetFileSetting()
	{
		return new ES2Settings(GetFileName(false));
	}

	/// <summary>
	/// 変数IDを作成
	/// </summary>
	public string CreateVarId(string key)
	{
		return DataValue.CombineKeys(Prefix, key);
	}

	/// <summary>
	/// ES2から値を取得（タグが無ければ既定値）
	/// </summary>
	public static T GetVars<T>(IVarId dt, ES2Reader reader, string key, T defaultValue)
	{
		string tag = dt.CreateVarId(key);
		if (!reader.TagExists(tag)) return defaultValue;
		return reader.Read<T>(tag);
	}

	/// <summary>
	/// ES2に値を設定
	/// </summary>
	public static void SetVars<T>(IVarId dt, ES2Writer writer, string key, T value)
	{
		writer.Write<T>(value, dt.CreateVarId(key));
	}
}
