/*
 * A GameMoney variant for items: it reuses the amount field, marks itself MoneyType.ITEM, shows
 * the item's icon and, when received, adds the amount to the player's stock of that item.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// リザルトから飛ばすアイテム情報
/// </summary>
public class GameItem : GameMoney
{
    [SerializeField] protected SpriteRenderer _iconRdr;
    
    protected ItemId _itemId;
    
    public static new GameMoney Create(int gold, MoneyType type, Transform parent)
    {
        // Hides the inherited money factory, so GameItem.Create with a MoneyType builds nothing;
        // items come from the ItemId overload below.
        return null;
    }

	public static GameItem Create(int amount, ItemId itemId, Transform parent)
    {
        string path = "Prefabs/World/GameItemPrefab";
        GameObject instance = (GameObject)Instantiate(Resources.Load(path), parent);
        GameItem work = instance.GetComponent<GameItem>();
        // These fields are set before Init because Init rejects ItemId.NONE.
        work._gold = amount;
        work._type = MoneyType.ITEM;
        work._itemId = itemId;
        work.Init();

        return work;
    }

    public override bool Init()
    {
        if(_itemId == ItemId.NONE) return false;
        if(!base.Init()) return false;
        this._animator.enabled = false;

        // *アイコンの切り替え
        string FormatString = "game_roulette_item_{0}";
        // The icon name comes from the item's enum value, e.g. a value of 2 gives
        // game_roulette_item_2.
        string iconSprName = string.Format(FormatString, (int)_itemId);
        _iconRdr.DestroySprite();
        _iconRdr.sprite = GameResource.Instance.UIAtlas.GetSprite(iconSprName);
        Debug.Log(iconSprName);

        return true;
    }

    protected void OnDestroy()
    {
        _iconRdr.DestroySprite();
    }

	/// <summary>
	/// 到着時の挙動
	/// NOTE: DataManagerによるデータ書き換え
	/// </summary>
	protected override void RunReceive()
    {
        DataManager dataManager = DataManager.Instance;

        // Each listed item adds the carried amount to the matching player item; any other ItemId
        // changes nothing.
        switch (_itemId)
        {
            case ItemId.BUS:
                dataManager.Player.GetItem(ItemId.BUS).Add(_gold, false, true);
                break;
            case ItemId.DRINK:
                dataManager.Player.GetItem(ItemId.DRINK).Add(_gold, false, true);
                break;
            case ItemId.OIL:
                dataManager.Player.GetItem(ItemId.OIL).Add(_gold, false, true);
                break;
            case ItemId.RADAR:
                dataManager.Player.GetItem(ItemId.RADAR).Add(_gold, false, true);
                break;
        }
    }
}
