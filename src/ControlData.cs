using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A saved list of child records with its count, selection and relation (parent key root) save.
/// Load/Save and RelationLoad/RelationSave all go through LoadInner/SaveInner. The base loads and
/// saves the children already in List (each under its own relation keys); subclasses that build
/// children from the saved count override LoadInner.
/// </summary>
public class ControlData<T> : InfoData where T : Data
{
	/// <summary>
	/// 保存したリストの数
	/// </summary>
	protected IntValue _listCnt;

	/// <summary>
	/// Added to the relation prefix ("_" + _prefix2); set before InitRelationData.
	/// </summary>
	protected string _prefix2 = string.Empty;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected ControlData(int id)
	{
		Id = id;
		List = new List<T>();
		Selected = null;
		LimitCount = 0;
		_listCnt = IntValue.CreateData(0, "ListCnt", ref _dtCtl);
	}

	/// <summary>
	/// リスト
	/// </summary>
	public List<T> List { get; protected set; }

	/// <summary>
	/// 選択中のデータ
	/// </summary>
	public T Selected { get; set; }

	/// <summary>
	/// 上限数
	/// </summary>
	public int LimitCount { get; protected set; }

	/// <summary>
	/// 親
	/// </summary>
	public Data Parent { get; set; }

	/// <summary>
	/// 生成リレーション
	/// </summary>
	public static ControlData<T> CreateRelation(int id, Data parent, string prefix2)
	{
		ControlData<T> data = new ControlData<T>(id);
		data._prefix2 = prefix2;
		data.InitRelationData(parent.Prefix, id);
		data.Parent = parent;
		return data;
	}

	/// <summary>
	/// The relation prefix gets _prefix2 appended ("museum_1_list_1" + "_disp").
	/// </summary>
	protected override void InitRelationData(string prefix, int id)
	{
		base.InitRelationData(string.IsNullOrEmpty(_prefix2) ? prefix : DataValue.CombineKeys(prefix, _prefix2), id);
	}

	/// <summary>
	/// Idで取得
	/// </summary>
	public T Get(int id)
	{
		for (int i = 0; i < List.Count; i++)
		{
			if (List[i].Id == id) return List[i];
		}
		return null;
	}

	/// <summary>
	/// Info becomes the strongest badge of the children.
	/// </summary>
	protected void UpdateInfo()
	{
		InformationType type = InformationType.NONE;
		for (int i = 0; i < List.Count; i++)
		{
			InfoData dt = List[i] as InfoData;
			if (dt != null && dt.Info != null) type = Information.Merge(type, dt.Info.Type);
		}
		Info.Type = type;
	}

	protected virtual void LoadInner(string fileName)
	{
		_dtCtl.Load(fileName);
		for (int i = 0; i < List.Count; i++)
		{
			IRelationSave dt = List[i] as IRelationSave;
			if (dt != null) dt.RelationLoad(fileName);
		}
		UpdateInfo();
	}

	protected virtual void LoadInner(ES2Reader reader)
	{
		_dtCtl.Load(reader);
		for (int i = 0; i < List.Count; i++)
		{
			IRelationSave dt = List[i] as IRelationSave;
			if (dt != null) dt.RelationLoad(reader);
		}
		UpdateInfo();
	}

	protected virtual void SaveInner(string fileName)
	{
		_listCnt.Value = List.Count;
		_dtCtl.Save(fileName);
		for (int i = 0; i < List.Count; i++)
		{
			IRelationSave dt = List[i] as IRelationSave;
			if (dt != null) dt.RelationSave(fileName);
		}
	}

	/// <summary>
	/// 読み込み（単体）
	/// </summary>
	public void Load()
	{
		if (DataManager.Instance.IsPrefsSave)
		{
			LoadInner(GetFileName(true));
		}
		else if (ES2.Exists(GetFileName(false)))
		{
			using (ES2Reader reader = ES2Reader.Create(GetFileSetting()))
			{
				LoadInner(reader);
				if (DataManager.IsDebug) Debug.Log("ControlData: データを読み込みました。");
			}
		}
	}

	/// <summary>
	/// 保存（単体）
	/// </summary>
	public void Save()
	{
		SaveInner(GetFileName(true));
	}

	public void RelationLoad(string fileName)
	{
		LoadInner(fileName);
	}

	public void RelationLoad(ES2Reader reader)
	{
		LoadInner(reader);
	}

	public void RelationSave(string fileName)
	{
		SaveInner(fileName);
	}
}
