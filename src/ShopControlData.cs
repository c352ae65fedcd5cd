/*
 * Groups shop entries by ShopType, using the type as the controller id; a PURCHASE shop starts
 * with one buy entry, while USE starts empty. Entries are found by their store id string.
 */
using UnityEngine;

/// <summary>
/// ショップコントローラー
/// </summary>
public class ShopControlData : ControlData<ShopData>
{
    protected ShopControlData(ShopType type) : base((int)type)
    {
        Type = type;
        switch (Type)
        {
            case ShopType.USE:
                break;
            case ShopType.PURCHASE:
                Add(ShopData.CreateBuy(101)); // シャベルセット
                break;
        }
    }

    public ShopType Type { get; protected set; }

    /// <summary>
    /// 生成
    /// </summary>
    public static ShopControlData Create(ShopType type)
    {
        ShopControlData data = new ShopControlData(type);
        return data;
    }

    /// <summary>
    /// ストアIDで取得
    /// </summary>
    public ShopData GetByStoreId(string storeId)
    {
        for (int i = 0; i < List.Count; i++)
        {
            // Returns the first entry whose store id is exactly equal, or null when none matches.
            if (List[i].StoreId == storeId)
                return List[i];
        }
        return null;
    }

    public void Add(ShopData dt)
    {
        // Appends without checking for duplicates, so GetByStoreId returns the earliest of any
        // repeated store id.
        List.Add(dt);
    }
}
