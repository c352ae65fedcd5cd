/*
 * Holds the player's level-based state: level, dig rate and its info flag, stamina, and four item
 * amounts stored as relations. The constructor registers the stored values in _dtCtl and lets
 * PlayerMaster fill level-dependent values. Load reapplies PlayerMaster after reading, so those
 * values follow the saved level. Items are loaded and saved through their own calls after the
 * player's values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーのデータ
/// </summary>
public class PlayerData : LevelData<PlayerData>, ISave, ISecurityData
{
    public IntValue Stamina;
    public EnumValue<DamageRate> DigRate; // 採掘力

    public Action<PlayerData> OnLevelup = delegate { };

    protected PlayerData(int id, int level) : base(level)
    {
        InitData("player", DataManager.PASS_KEY, id);
        SecurityId = IntValue.CreateData(0, SecurityControlData.KEY_SECURITY_ID, ref _dtCtl);

        // スタミナ
        Stamina = IntValue.Create(10); Stamina.Clamp(10, 100);

        DigRate = EnumValue<DamageRate>.CreateData(DamageRate.SINGLE, "DigRate", ref _dtCtl);

        DigRateInfoType = EnumValue<InformationType>.CreateData(InformationType.NEW, "DigRateInfoType", ref _dtCtl);

        Level.InitData("Level", ref _dtCtl);
        Level.Max = 30;
        // Set after InitData so the starting level comes from the constructor argument.
        Level.Value = level;

        // 所有アイテムリスト
        int itemMax = 999;
        ItemList = new List<LongAmountData>();
        LongAmountData itemData;
        itemData = LongAmountData.CreateRelation((int)ItemId.SUNA, this); itemData.AmountValue.Max = itemMax;
        ItemList.Add(itemData);
        itemData = LongAmountData.CreateRelation((int)ItemId.RP_1, this); itemData.AmountValue.Max = itemMax;
        ItemList.Add(itemData);
        itemData = LongAmountData.CreateRelation((int)ItemId.RP_2, this); itemData.AmountValue.Max = itemMax;
        ItemList.Add(itemData);
        itemData = LongAmountData.CreateRelation((int)ItemId.RP_3, this); itemData.AmountValue.Max = itemMax;
        ItemList.Add(itemData);

        PlayerMaster.SetData(this, Level.Value);
    }

    public IntValue SecurityId { get; protected set; }
    public EnumValue<InformationType> DigRateInfoType { get; protected set; }
    public List<LongAmountData> ItemList { get; protected set; }

    /// <summary>
    /// 生成
    /// </summary>
    public static PlayerData Create(int id, int level)
    {
        PlayerData data = new PlayerData(id, level);
        return data;
    }

    public LongAmountData GetItem(ItemId id)
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            // Matches by casting the stored Id back to ItemId; an id outside the four created
            // items returns null.
            ItemId item = (ItemId)ItemList[i].Id;
            if (item == id) return ItemList[i];
        }
        return null;
    }

    /// <summary>
    /// 次のレベルを生成
    /// </summary>
    protected override LevelData CreateNext(int level)
    {
        PlayerData data = PlayerData.Create(Id, level);
        // Copies Level.Max so a raised cap is not reset to 30 by the constructor.
        data.Level.Max = Level.Max;
        return data;
    }

    /// <summary>
    /// データをセット
    /// </summary>
    public override void SetData(LevelData targetDt)
    {
        PlayerData t = targetDt as PlayerData;
        base.SetData(t);
        if (t == null) return;

        this.Stamina.Value = t.Stamina.Value;
    }

    /// <summary>
    /// データ読む込み
    /// </summary>
    public void Load()
    {
        // In the prefs branch PlayerMaster runs after the items load. In the ES2 branch it only
        // runs when the file exists, while the items load either way.
        if (DataManager.Instance.IsPrefsSave)
        {
            // StringでPrefsで読み込み
            _dtCtl.Load(GetFileName(true));
            for (int i = 0; i < ItemList.Count; i++)
            {
                ItemList[i].Load();
            }

            PlayerMaster.SetData(this, Level.Value);
        }
        else
        {
            // 既存データがあれば読み込む
            if (ES2.Exists(GetFileName(false)))
            {
                using (ES2Reader reader = ES2Reader.Create(GetFileSetting()))
                {
                    _dtCtl.Load(reader);
                    PlayerMaster.SetData(this, Level.Value);
                    if (DataManager.IsDebug) Debug.Log("PlayerData: データを読み込みました。");
                }
            }
            for (int i = 0; i < ItemList.Count; i++)
            {
                ItemList[i].Load();
            }
        }
    }

    /// <summary>
    /// データ保存
    /// </summary>
    public void Save()
    {
        _dtCtl.Save(GetFileName(true));
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].Save();
        }

        if (DataManager.IsDebug) Debug.Log("PlayerData: データを保存しました。");
    }
}
