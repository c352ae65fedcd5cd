using UnityEngine;

/// <summary>
/// Starter pack offer of the config and shop dialogs: buying it upgrades the game (no ads).
/// </summary>
public class GameStarter : ObjectBase
{
    [SerializeField] protected WorldButton _buyBtn;
    [SerializeField] protected ObjectBase _boughtObj;

    protected bool _isPurchasing;

    /// <summary>
    /// Shows whether the upgrade is already bought.
    /// </summary>
    public void UpdateView()
    {
        bool isUpgrade = DataManager.Instance.Game.IsUpgrade.Value;
        _buyBtn.BtnEnable = !isUpgrade && !_isPurchasing;
        if (isUpgrade) { _boughtObj.Show(false); }
        else { _boughtObj.Hide(false); }
    }

    /// <summary>
    /// Buy button: the upgrade is released only when the store answers paid.
    /// </summary>
    public void OnPurchase()
    {
        DataManager dtMgr = DataManager.Instance;
        if (dtMgr.Game.IsUpgrade.Value || _isPurchasing) { return; }

        _isPurchasing = true;
        UpdateView();
        GameReference gameRef = GameReference.Instance;
        gameRef.ShopDialog.ShowPurchaseCover();

        BillingStore.Purchase(Constants.IAP_STARTER, (isPaid, errStr) =>
        {
            _isPurchasing = false;
            if (isPaid)
            {
                dtMgr.Game.IsUpgrade.Value = true;
                AdsManager.Instance.ReleaseUpgrade();
                dtMgr.Save(DataType.BASE);
            }
            else
            {
                Debug.LogFormat("GameStarter: purchase failed: {0}", errStr);
            }

            gameRef.ShopDialog.OnPurchaseEnd();
            gameRef.ShopDialog.UpdateView();
            gameRef.ConfigDialog.UpdateView();
        });
    }
}
