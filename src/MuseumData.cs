/*
 * Holds one museum's saved state at a given level: owned fossils, displays, floors, six cleaners,
 * a visitor counter and an older money-display string. All of these are registered as relations
 * under this object's prefix, so they are stored together with it. The constructor wires each
 * child collection and value into _dtCtl, then asks MuseumMaster to fill level-dependent values.
 * RelationLoad reads this object's own values first and reapplies master data for the loaded
 * level. It then loads floors, fossils and displays, and finally copies the older gold list into
 * floor 1 if that floor has none. RelationSave clears that older string before writing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MuseumData : LevelData<MuseumData>, IRelationSave
{
    public LongValue VistorCnt;
    public StringValue _goldListStr;
    /// <summary>
    /// Created with IntValue.Create rather than CreateData, so it is not registered in _dtCtl and
    /// is not written by RelationSave; SetData takes it over from the source level instead.
    /// </summary>
    public IntValue VisitorNum = IntValue.Create(20);

    protected MuseumData(int id, int level, MuseumControlData parent) : base(level)
    {
        Parent = parent;

        // This must run before the child relations below are created, because
        // OwnControlData.CreateRelation builds its keys from this object's Prefix.
        InitRelationData(Parent.Prefix + "_list", id);

        // 所有化石
        Fossil = OwnControlData<FossilData>.CreateRelation(1, this, "fossil");
        // Lets each fossil entry rebuild its FossilData from the stored target id during load;
        // without it, OwnData.RelationLoad leaves Target unset.
        Fossil.OnCreateTarget = (targetId) => { return FossilData.Create(targetId); };

        // 陳列
        Display = ControlData<DisplayData>.CreateRelation(1, this, "disp");

        // フロア
        Floor = ControlData<FloorData>.CreateRelation(1, this, "floor");

        // Registering Level in _dtCtl under "Level" stores the level with the museum; 30 is the
        // cap that CreateNext carries over to later levels.
        Level.InitData("Level", ref _dtCtl);
        Level.Max = 30;
        // 来館数
        VistorCnt = LongValue.CreateData(0, "VisitorCnt", ref _dtCtl);
        VistorCnt.Max = 999999;

        // クリーナー
        CleanerList = new List<CleanerData>();
        CleanerData cleanerData;
        // Cleaners 1 to 6 are created up front with 0 as the second argument; GetCleaner finds
        // them by id, and GetCleanerInfoType looks up all six CleanerId floors.
        cleanerData = CleanerData.CreateRelation(1, 0, this);
        CleanerList.Add(cleanerData);
        cleanerData = CleanerData.CreateRelation(2, 0, this);
        CleanerList.Add(cleanerData);
        cleanerData = CleanerData.CreateRelation(3, 0, this);
        CleanerList.Add(cleanerData);
        cleanerData = CleanerData.CreateRelation(4, 0, this);
        CleanerList.Add(cleanerData);
        cleanerData = CleanerData.CreateRelation(5, 0, this);
        CleanerList.Add(cleanerData);
        cleanerData = CleanerData.CreateRelation(6, 0, this);
        CleanerList.Add(cleanerData);
        
        // Holds the older '/'-separated money entries read by GetMoneyEtList; RelationLoadInner
        // moves them to floor 1 and RelationSave empties this string.
        _goldListStr = StringValue.CreateData(string.Empty, "GoldListStr", ref _dtCtl);
        VisitorNum.ValueFormatString = string.Empty;

        // Runs last so every field it may fill already exists.
        MuseumMaster.SetData(this, level);
    }

    public MuseumControlData Parent { get; protected set; }

    public OwnControlData<FossilData> Fossil { get; protected set; }
    public ControlData<DisplayData> Display { get; protected set; }
    public ControlData<FloorData> Floor { get; protected set; }
    public List<CleanerData> CleanerList { get; protected set; }

    public bool IsFloor0Release
    {
        // "Floor 0" here reads FloorId.FLOOR_1, while IsFloor1Release reads FloorId.FLOOR_MAIN.
        get { return GetFloor((int)FloorId.FLOOR_1).IsRelease; }
    }

    public bool IsFloor1Release
    {
        get { return GetFloor((int)FloorId.FLOOR_MAIN).IsRelease; }
    }

    /// <summary>
    /// 生成
    /// </summary>
    public static MuseumData Create(int id, int level, MuseumControlData parent)
    {
        MuseumData data = new MuseumData(id, level, parent);
        return data;
    }

    /// <summary>
    /// フロア取得
    /// </summary>
    public FloorData GetFloor(int floorId)
    {
        return Floor.Get(floorId);
    }

    /// <summary>
    /// 陳列追加
    /// </summary>
    public DisplayData AddDisplay(int dispId, int floorId, StandType type)
    {
        // Appends without checking for an existing id; because GetDisplay returns the first match,
        // a later display with the same id is never returned by it.
        DisplayData data = DisplayData.Create(dispId, floorId, type, Display);
        Display.List.Add(data);
        return data;
    }

    /// <summary>
    /// 陳列取得
    /// </summary>
    public DisplayData GetDisplay(int dispId)
    {
        for (int i = 0; i < Display.List.Count; i++)
        {
            if (Display.List[i].Id == dispId) { return Display.List[i]; }
        }
        return null;
    }

    /// <summary>
    /// 化石追加
    /// </summary>
    public OwnData<FossilData> AddFossil(int fossilId, bool isCollection)
    {
        // Wraps a fresh FossilData in an OwnData; Fossil.Add renumbers the list so the returned
        // entry's Id is its position, marks the fossil NEW, and registers it in a collection only
        // when isCollection is true and Fossil.Collection is set.
        FossilData fdt = FossilData.Create(fossilId);
        OwnData<FossilData> data = OwnData<FossilData>.Create(fdt);
        Fossil.Add(data, isCollection);
        return data;
    }

    /// <summary>
    /// 化石取得
    /// </summary>
    public OwnData<FossilData> GetFossil(int ownId)
    {
        return Fossil.Get(ownId);
    }

    /// <summary>
    /// クリーナー取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public CleanerData GetCleaner(CleanerId id)
    {
        for (int i = 0; i < CleanerList.Count; i++)
        {
            var ca = CleanerList[i];
            if (ca.Id == (int)id) return ca;
        }
        return null;
    }

    /// <summary>
    /// 情報タイプ取得（クリーナー）
    /// </summary>
    public InformationType GetCleanerInfoType()
    {
        var ca1 = GetCleaner(CleanerId.FLOOR_1); var ca2 = GetCleaner(CleanerId.FLOOR_2);
        var ca3 = GetCleaner(CleanerId.FLOOR_3); var ca4 = GetCleaner(CleanerId.FLOOR_4);
        var ca5 = GetCleaner(CleanerId.FLOOR_5); var ca6 = GetCleaner(CleanerId.FLOOR_6);

        // Folds the six floor cleaners' info types into one, starting from floor 1; how two types
        // combine is decided by Information.Merge.
        InformationType result = ca1.Info.Type;
        result = Information.Merge(result, ca2.Info.Type);
        result = Information.Merge(result, ca3.Info.Type);
        result = Information.Merge(result, ca4.Info.Type);
        result = Information.Merge(result, ca5.Info.Type);
        result = Information.Merge(result, ca6.Info.Type);
        return result;
    }

    /// <summary>
    /// 情報タイプ取得（共通）
    /// </summary>
    public InformationType GetCommonInfoType()
    {
        var dm = DataManager.Instance;
        // Starts from this museum's own info type and merges in the player's and the default tool
        // target's, both read through DataManager.Instance.
        InformationType result = Info.Type;
        result = Information.Merge(result, dm.Player.Info.Type);
        result = Information.Merge(result, dm.Tool.Default.Target.Info.Type);
        return result;
    }

    /// <summary>
    /// 次のレベルを生成
    /// </summary>
    protected override LevelData CreateNext(int level)
    {
        // Builds the next level with the same id and parent and copies Level.Max, so a cap raised
        // on this instance is not reset to 30 by the constructor.
        MuseumData data = MuseumData.Create(Id, level, Parent);
        data.Level.Max = Level.Max;
        return data;
    }

    /// <summary>
    /// 陳列数取得
    /// </summary>
    public int GetFossilLengthMax(StandType type)
    {
        int num = 0;
        for (int i = 0; i < Display.List.Count; i++)
        {
            if(type == Display.List[i].StandType)
            {
                // Each released display of the requested stand type adds three slots; e.g. two
                // released displays and one locked display of that type give 6.
                if (Display.List[i].IsRelease) { num += 3; }
            }
        }
        return num;
    }

    /// <summary>
    /// 表示物リスト取得
    /// </summary>
    public List<MoneyEntity> GetMoneyEtList()
    {
        List<MoneyEntity> result = new List<MoneyEntity>();
        // Entries are split on '/'; empty pieces, such as after a trailing separator, are skipped,
        // and entries that MoneyEntity.Create rejects (fewer than five fields) are dropped. For
        // example, "10,1,2,101,0/" yields one entity.
        string[] spt = _goldListStr.Value.Split('/');
        for (int i = 0; i < spt.Length; i++)
        {
            if (spt[i].Length <= 0) continue;
            MoneyEntity etMoney = MoneyEntity.Create(spt[i]);
            if (etMoney != null) result.Add(etMoney);
        }
        return result;
    }

    /// <summary>
    /// 来館者追加
    /// </summary>
    public void AddVisitor(int cnt = 1)
    {
        VistorCnt.Value += cnt;
    }

    /// <summary>
    /// クリーナー開放更新
    /// </summary>
    public void UpdateCleanerRelease(bool isNew)
    {
        for (int i = 0; i < CleanerList.Count; i++)
        {
            CleanerList[i].UpdateRelease(isNew);
        }
    }

    /// <summary>
    /// データをセット
    /// </summary>
    public override void SetData(LevelData targetDt)
    {
        // base.SetData receives the cast result even when it is null; the museum-specific copy
        // only runs when targetDt really is a MuseumData.
        MuseumData t = targetDt as MuseumData;
        base.SetData(t);
        if(t == null) return;

        this.VisitorNum = t.VisitorNum;
    }

    /// <summary>
    /// アップグレード1_1_0
    /// </summary>
    public void Upgrade1_1_0()
    {
        for (int i = 0; i < Display.List.Count; i++)
        {
            DisplayData display = Display.List[i];
            // Ids below 100 are shifted into the 100-and-up range, e.g. 3 becomes 103; ids already
            // at 100 or above are left alone, so a second run changes nothing.
            if (display.Id < 100) display.Id += 100;
        }
        for (int i = 0; i < Fossil.List.Count; i++)
        {
            OwnData<FossilData> fossil = Fossil.List[i];
            fossil.Target.Upgrade1_1_0();
        }
        // Ends with LoadAfter so cleaner release state is recomputed after the migration, with
        // isNew false as on a normal load.
        LoadAfter();
    }

    /// <summary>
    /// 読込み後処理
    /// </summary>
    public void LoadAfter()
    {
        UpdateCleanerRelease(false);
    }

    protected void RelationLoadInner()
    {
        // 商品リスト
        var floorData = GetFloor((int)FloorId.FLOOR_1);
        // Copies the museum-level gold list into floor 1 only when this string has content and
        // floor 1's own list is empty, so a list already on the floor is never overwritten.
        if (0 < _goldListStr.Value.Length && floorData.GoldListStr.Value.Length <= 0)
        {
            floorData.GoldListStr.Value = _goldListStr.Value;
        }
    }

    public void RelationLoad(string fileName)
    {
        // Own values load first so Level.Value holds the saved level before MuseumMaster reapplies
        // level-dependent data; the child relations follow.
        _dtCtl.Load(fileName);
        MuseumMaster.SetData(this, Level.Value);
        Floor.RelationLoad(fileName);
        Fossil.RelationLoad(fileName);
        Display.RelationLoad(fileName);

        for (int i = 0; i < CleanerList.Count; i++)
        {
            CleanerList[i].RelationLoad();
        }
        // Runs after Floor.RelationLoad so floor 1's loaded list is what gets checked.
        RelationLoadInner();
    }
    
    public void RelationLoad(ES2Reader reader)
    {
        _dtCtl.Load(reader);
        MuseumMaster.SetData(this, Level.Value);
        Floor.RelationLoad(reader);
        Fossil.RelationLoad(reader);
        Display.RelationLoad(reader);
        RelationLoadInner();
    }

    public void RelationSave(string fileName)
    {
        // Emptied before writing, so once RelationLoadInner has moved the list to floor 1, only
        // the floor keeps it in later saves.
        _goldListStr.Value = string.Empty;
        _dtCtl.Save(fileName);
        Floor.RelationSave(fileName);
        Fossil.RelationSave(fileName);
        Display.RelationSave(fileName);

        for (int i = 0; i < CleanerList.Count; i++)
        {
            CleanerList[i].RelationSave();
        }
    }
}

/// <summary>
/// おカネ表示物エンティティ
/// </summary>
public class MoneyEntity
{
    public const string LINE_STR = "/";

    public int Amount;
    public Vector2 LocalPos = Vector2.zero;
    public int DispId;
    public MoneyType Type;
    public int Tag;

    public MoneyEntity() { }
    public static MoneyEntity Create(int amount, Vector2 localPos, int dispId, MoneyType type)
    {
        return new MoneyEntity() { Amount = amount, LocalPos = localPos, DispId = dispId, Type = type };
    }
    public static MoneyEntity Create(string csvStr)
    {
        // Any '/' is removed before splitting on commas. The fields are amount, x, y, display id
        // and type, and fewer than five returns null. A non-numeric field makes the Parse calls
        // throw instead.
        string text = csvStr.Replace(LINE_STR, string.Empty);
        string[] spt = text.Split(','); // カンマ区切りに変換

        if (spt.Length < 5) return null;
        Vector2 localPos = new Vector2(float.Parse(spt[1]), float.Parse(spt[2]));
        return Create(int.Parse(spt[0]), localPos, int.Parse(spt[3]), (MoneyType)int.Parse(spt[4]));
    }

    /// <summary>
    /// CSV文字列を取得
    /// </summary>
    public string GetCsvString()
    {
        // Positions are truncated to int, e.g. (12.7, -3.2) is written as "12,-3", so a round trip
        // through Create(string) loses the fraction.
        return string.Format("{0},{1},{2},{3},{4}", Amount, (int)LocalPos.x, (int)LocalPos.y, DispId, (int)Type);
    }
}
