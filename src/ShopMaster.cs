using UnityEngine;

/* ショップマスター */
public class ShopMaster
{
    /// <summary>
    /// No use-shop entry exists in the game; every id is logged and left as ShopData made it.
    /// </summary>
    public static void SetUseData(ShopData dt, ShopId id)
    {
        Debug.LogErrorFormat("ShopMaster: SetUseData ({0})に対応していません。", (int)id);
    }

    /// <summary>
    /// Purchase entries by store product. 101 is the shovel set, sold as the starter product; the
    /// game shows no name, rate or amount for it, so those stay empty.
    /// </summary>
    public static void SetBuyData(ShopData dt, ShopId id)
    {
        switch ((int)id)
        {
            case 101:
                dt.SetData(Constants.IAP_STARTER, ShopType.PURCHASE, string.Empty, 0, 0, 0);
                break;

            default:
                Debug.LogErrorFormat("ShopMaster: SetBuyData ({0})に対応していません。", (int)id);
                break;
        }
    }
}
