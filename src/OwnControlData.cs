/*
 * Keeps an ordered list of OwnData entries, each pairing a list position with a target object, and
 * stores each entry's values under the controller's prefix and its index. Add and Remove renumber
 * the entries so each Id equals its position, and both raise OnUpdateData, which refreshes info
 * and forwards the update. On load, the saved count decides how many entries exist. Missing
 * entries are created empty, and their targets are rebuilt through OnCreateTarget from the stored
 * target id.
 */
using System;
using UnityEngine;

/// <summary>
/// 所持データコントローラー
/// </summary>
public class OwnControlData<T> : ControlData<OwnData<T>>, ISave, IRelationSave
    where T : InfoData, IOwnTargetSave
{
    /// <summary>
    /// Used during load to rebuild a target from its saved id; if it is left null, loaded entries
    /// keep a null Target.
    /// </summary>
    public Func<int, T> OnCreateTarget;

    protected OwnControlData(int id) : base(id)
    {
        Default = null;
    }

    public OwnData<T> Default { get; set; }
    public CollectionControlData Collection { get; set; }

    /// <summary>
    /// 生成
    /// </summary>
    public static OwnControlData<T> Create(int id, string classId)
    {
        OwnControlData<T> data = new OwnControlData<T>(id);
        data.InitData(classId, DataManager.PASS_KEY, id);
        return data;
    }

    /// <summary>
    /// 生成リレーション
    /// </summary>
    public static OwnControlData<T> CreateRelation(int id, Data parent, string prefix2)
    {
        OwnControlData<T> data = new OwnControlData<T>(id);
        data._prefix2 = prefix2;
        data.InitRelationData(parent.Prefix, id);
        data.Parent = parent;
        return data;
    }

    /// <summary>
    /// 追加
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="isCollection">図鑑登録</param>
    /// <param name="isUpdateIdx">インデックス更新</param>
    public void Add(OwnData<T> dt, bool isCollection = true, bool isUpdateIdx = true)
    {
        // Entries are appended; their Id only matches their position after UpdateIdx, so a caller
        // passing isUpdateIdx false leaves ids stale until a later renumber (SaveInner always
        // renumbers before writing).
        List.Add(dt);
        dt.Parent = this;
        // Info is read through the target, so adding an entry marks its target NEW.
        if (dt.Info != null) { dt.Info.Type = InformationType.NEW; }
        // OwnData.OnUpdate is the target's own delegate, so this subscription makes any change
        // reported by the target notify this controller.
        dt.OnUpdate += OnUpdateData;
        
        if (isCollection && Collection != null)
        {
            // The collection is given the target's id, not the entry's list index.
            Collection.Add(dt.Target.Id, isUpdateIdx);
        }

        if (isUpdateIdx) { UpdateIdx(); }
        OnUpdateData(this);
    }

    /// <summary>
    /// 削除
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="isUpdateIdx">インデックス更新</param>
    public bool Remove(OwnData<T> dt, bool isUpdateIdx = true)
    {
        // The result of List.Remove is ignored, so this returns true even when dt was not in the
        // list; dt is still detached and unsubscribed.
        List.Remove(dt);
        dt.Parent = null;
        dt.OnUpdate -= OnUpdateData;

        if (isUpdateIdx) { UpdateIdx(); }
        OnUpdateData(this);
        return true;
    }

    /// <summary>
    /// リミットカウント増減
    /// </summary>
    public void AddLimitCount(int cnt)
    {
        LimitCount += cnt;
        OnUpdateData(this);
    }

    /// <summary>
    /// 所有データ取得
    /// </summary>
    public OwnData<T> GetOwn(int id)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].Id == id) return List[i];
        }
        return null;
    }

    /// <summary>
    /// Idでデータを取得
    /// </summary>
    public T GetByTargetId(int id)
    {
        for (int i = 0; i < List.Count; i++)
        {
            T dt = List[i].Target;
            if (dt.Id == id) return dt;
        }
        return null;
    }

    /// <summary>
    /// インデックス更新
    /// </summary>
    public void UpdateIdx()
    {
        for (int i = 0; i < List.Count; i++)
        {
            OwnData<T> dt = List[i];
            // Ids become 0-based positions; e.g. removing index 1 of three entries turns the
            // former index 2 entry into Id 1, so an id kept from earlier may now name a different
            // entry.
            dt.Id = i;
        }
    }

    protected override void LoadInner(string fileName)
    {
        _dtCtl.Load(fileName);
        // _listCnt comes from the values just loaded. Existing entries are reused and renumbered,
        // and only positions past the current list get new empty entries. Entries beyond the saved
        // count are left in the list untouched.
        for (int i = 0; i < _listCnt.Value; i++)
        {
            if (List.Count <= i)
            {
                // Id and Parent must be set before RelationLoad, which builds the entry's key
                // prefix from Parent.Prefix and Id.
                OwnData<T> dt = OwnData<T>.Create(null);
                List.Add(dt);
                dt.Id = i;
                dt.Parent = this;
                dt.RelationLoad(fileName);
                dt.OnUpdate += OnUpdateData;
            }
            else
            {
                List[i].Id = i;
                List[i].RelationLoad(fileName);
            }
        }
        if (DataManager.IsDebug) Debug.Log("OwnControlData: データを読み込みました。\n" + fileName);
    }
    protected override void LoadInner(ES2Reader reader)
    {
        _dtCtl.Load(reader);
        for (int i = 0; i < _listCnt.Value; i++)
        {
            if (List.Count <= i)
            {
                OwnData<T> dt = OwnData<T>.Create(null);
                List.Add(dt);
                dt.Id = i;
                dt.Parent = this;
                dt.RelationLoad(reader);
                dt.OnUpdate += OnUpdateData;
            }
            else
            {
                List[i].Id = i;
                List[i].RelationLoad(reader);
            }
        }
        if (DataManager.IsDebug) Debug.Log("OwnControlData: データを読み込みました。\n" + reader);
    }

    protected override void SaveInner(string fileName)
    {
        // Renumbering and storing the count first makes the saved count and the per-entry keys
        // match the list as it is now.
        UpdateIdx();
        _listCnt.Value = List.Count;

        _dtCtl.Save(fileName);

        for (int i = 0; i < List.Count; i++)
        {
            List[i].RelationSave(fileName);
        }

        if (DataManager.IsDebug) Debug.Log("OwnControlData: データを保存しました。");
    }

    protected void OnUpdateData(Data dt)
    {
        // UpdateInfo runs first, then this controller's own OnUpdate is raised with itself as the
        // sender, whatever entry triggered it.
        UpdateInfo();
        OnUpdate(this);
    }
}

/// <summary>
/// 所持データ
/// </summary>
public class OwnData<T> : InfoData, IRelationSave
    where T : InfoData, IOwnTargetSave
{
    public OwnControlData<T> Parent;

    public T Target;

    /// <summary>
    /// These are only snapshots written in RelationSave and read back on load; at run time the
    /// target's own Id and Info are used.
    /// </summary>
    protected IntValue _targetId;
    protected EnumValue<InformationType> _infoType;

    protected OwnData(T target)
    {
        Target = target;
        _targetId = IntValue.CreateData(0, "TargetId", ref _dtCtl);
        _infoType = EnumValue<InformationType>.CreateData(InformationType.NONE, "Info", ref _dtCtl);
    }

    public static OwnData<T> Create(T target = null)
    {
        OwnData<T> data = new OwnData<T>(target);
        return data;
    }

    public new int Id
    {
        get { return base.Id; }
        set { base.Id = value; }
    }

    /// <summary>
    /// Info, IsRelease and OnUpdate all go through Target, so they require Target to be set.
    /// </summary>
    public override Information Info
    {
        get { return Target.Info; }
    }

    public override bool IsRelease { get { return Target.IsRelease; } }

    /// <summary>
    /// IsSell mirrors IsRemove, which returns true in every case.
    /// </summary>
    public bool IsSell { get { return IsRemove; } }

    public bool IsRemove
    {
        get
        {
            return true;
        }
    }

    public OwnData<T> GetNext()
    {
        if (Parent == null) return null;
        // Neighbours are found by position in Parent.List. The first entry has no previous entry
        // and the last has no next one. An entry not in the list gets index -1, and then both
        // methods return null.
        int idx = Parent.List.IndexOf(this);
        if (0 <= idx && idx + 1 < Parent.List.Count) return Parent.List[idx + 1];
        return null;
    }

    public OwnData<T> GetPrev()
    {
        if (Parent == null) return null;
        int idx = Parent.List.IndexOf(this);
        if (0 <= idx - 1 && idx < Parent.List.Count) return Parent.List[idx - 1];
        return null;
    }

    public override Action<Data> OnUpdate
    {
        get
        {
            return Target.OnUpdate;
        }
        set
        {
            Target.OnUpdate = value;
        }
    }
    /// <summary>
    /// 売却
    /// </summary>
    /// <returns></returns>
    public bool Sell()
    {
        // Detaches through Parent.Remove, which renumbers the remaining entries; an entry without
        // a parent returns false.
        if (Parent != null) return Parent.Remove(this);
        return false;
    }

    public void RelationLoad(string fileName)
    {
        // Re-keys under Parent.Prefix + "_list" and the current Id before reading, so Id must
        // already be the list position.
        InitRelationData(Parent.Prefix + "_list", Id);
        _dtCtl.Load(fileName);

        if (Parent.OnCreateTarget != null)
        {
            Target = Parent.OnCreateTarget(_targetId.Value);
            if (Target != null)
            {
                Target.OwnLoad(fileName, Prefix);
                // The saved info type is restored onto the rebuilt target after the target has
                // loaded its own data.
                Info.Type = _infoType.Value;
            }
        }
    }
    public void RelationLoad(ES2Reader reader)
    {
        InitRelationData(Parent.Prefix + "_list", Id);
        _dtCtl.Load(reader);

        if (Parent.OnCreateTarget != null)
        {
            Target = Parent.OnCreateTarget(_targetId.Value);
            if (Target != null)
            {
                Target.OwnLoad(reader, Prefix);
                Info.Type = _infoType.Value;
            }
        }
    }

    public void RelationSave(string fileName)
    {
        InitRelationData(Parent.Prefix + "_list", Id);

        if (Target != null)
        {
            // Snapshots the target's id and info type so that load can rebuild the same target
            // through OnCreateTarget.
            _targetId.Value = Target.Id;
            _infoType.Value = Info.Type;
        }
        _dtCtl.Save(fileName);

        Target.OwnSave(fileName, Prefix);
    }
}
