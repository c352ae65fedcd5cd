/*
 * A world button that spends one unit of an item. Init binds it to the player's item record and
 * subscribes to its changes. UpdateView enables it based on stock, the screen it is used on, and
 * whether the item's effect is already active. OnUse spends the item, starts its effect and saves,
 * then locks the button while the shop dialog closes. Item changes refresh the view after a short
 * delay, and OnEnable refreshes it with the last use type.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static UnityEngine.Debug;

/// <summary>
/// アイテム使用に使うボタン
/// </summary>
public class GameItemButton : WorldButton
{
    [Space(10f)]
    [SerializeField] protected ItemId _itemId;
    [SerializeField] protected WorldText _priceTxt;
    /// <summary>
    /// Remembered by UpdateView so OnEnable and item-change refreshes reuse the last screen.
    /// </summary>
    protected ItemUseType _useType = ItemUseType.MUSEUM;

    protected LongAmountData _itemDt;

    //--------------------------------------
    // 初期化
    //--------------------------------------

    // 初期化
    public override bool Init()
    {
        if(!base.Init()) return false;

        DataManager dataManager = DataManager.Instance;

        _itemDt = dataManager.Player.GetItem(_itemId);
        // OnDestroy removes this handler from the same _itemDt.
        _itemDt.OnUpdate += OnItemUpdate;
        UpdateView(_useType);

        return true;
    }

    //--------------------------------------
    // 破棄
    //--------------------------------------
    protected void OnDestroy()
    {
        _itemDt.OnUpdate -= OnItemUpdate;
    }

    //--------------------------------------
    // イベント
    //--------------------------------------

    // 有効化時
    protected void OnEnable()
    {
        UpdateView(_useType);
    }

    //--------------------------------------
    // 操作
    //--------------------------------------

	/// <summary>
	/// 表示を更新
	/// </summary>
	/// <param name="useType"></param>
	public void UpdateView(ItemUseType useType)
    {
        _useType = useType;

        // The price turns to the error color only when CanUse(1) fails. The checks below can still
        // disable the button while the price stays in the normal color.
        bool enable = _itemDt.CanUse(1);
        
        _priceTxt.Color = (enable)? Constants.CLR_NORMAL : Constants.CLR_ERROR;
        
        BtnEnable = enable;

        if(!enable) return;

        // The museum screen accepts only the bus and the dig screen only drink, oil and radar; any
        // other use type skips this filter.
        if(useType == ItemUseType.MUSEUM) {
            List<ItemId> ableList = new List<ItemId>() {
                ItemId.BUS,
            }; // バス
            if(!ableList.Contains(_itemId)) {
                // サポート外のアイテム
                BtnEnable = false;
                return;
            }
            
        } else if(useType == ItemUseType.DIG) {
            List<ItemId> ableList = new List<ItemId>() {
                ItemId.DRINK,
                ItemId.OIL
                , ItemId.RADAR

            }; // ドリンク、オイル、レーダー
            if(!ableList.Contains(_itemId)) {
                // サポート外のアイテム
                BtnEnable = false;
                return;
            }
        }

        // ===前提条件===
        GameReference gameRef = GameReference.Instance;
        // Each effect is refused while it is already active. The bus is refused while the museum
        // has one running, and drink and oil while the dig block group reports an item running.
        // Oil is also refused while a tool is selected, and radar once it has been used.
        switch(_itemId)
        {
            case ItemId.BUS:
                // すでにバスを発動させている
                if(gameRef.Museum.IsBus) {
                    BtnEnable = false;
					return;
				}
                break;
            case ItemId.DRINK:
                // ドリンクをすでに発動させている
                if(gameRef.ResearchDialog.BlockGroup.IsItemRuning) {
                    BtnEnable = false;
					return;
				}
                break;
            case ItemId.OIL:
                // オイルをすでに発動させている
                if(gameRef.ResearchDialog.BlockGroup.IsItemRuning) {
                    BtnEnable = false;
					return;
				}
                // 道具選択中はNG
                if((ToolType)gameRef.ResearchDialog.BlockGroup.ToolType != ToolType.NONE) {
                    BtnEnable = false;
					return;
				}
                break;

            case ItemId.RADAR:
                // レーダーをすでに発動させている
                if(gameRef.ResearchDialog.BlockGroup.IsRadarUsed) {
                    BtnEnable = false;
					return;
				}
                break;
        }
    }

	/// <summary>
	/// アイテム更新
	/// 少し遅らせて表示を更新する
	/// </summary>
	/// <param name="dt"></param>
	protected void OnItemUpdate(Data dt)
    {
        // Refreshes 0.1 seconds after the change rather than at once; passing false makes the
        // delay follow the time scale.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            UpdateView(_useType);
        }, false);
    }

	/// <summary>
	/// アイテム使用
	/// </summary>
    public void OnUse()
    {
        if(!BtnEnable) return;

        DataManager dataManager = DataManager.Instance;
        
        // Drink, oil and radar return without spending anything unless the research dialog is
        // visible.
        bool isDigGauge = GameReference.Instance.ResearchDialog.Visible;
        bool isSuccess = false;
        // Bus and oil clear this, so the dig footer is hidden as the shop closes.
        bool isDigFooter = true;    // NOTE: falseの場合は発掘画面フッターを隠す

        switch(_itemId) {
            case ItemId.BUS:
                // Use(1) must succeed before any effect, save or success handling; if it fails,
                // the button is left as it is.
                if(_itemDt.Use(1)) {
                    GameReference.Instance.Museum.RunFadeinBus(50, () => {
                        GameReference.Instance.UI.ShowTab2(true);
                    });
                    dataManager.Save(DataType.BASE);
                    isSuccess = true;
                    isDigFooter = false;
                }
                break;
            case ItemId.DRINK:
                // 発掘画面表示中以外なら発動しない
                if(!isDigGauge) return;
                if(_itemDt.Use(1)) {
                    GameReference.Instance.ResearchDialog.OnRewardSuccess(10);
                    dataManager.Save(DataType.BASE);
                    isSuccess = true;
                }
                break;
            case ItemId.OIL:
                // 発掘画面表示中以外なら発動しない
                if(!isDigGauge) return;
                if(_itemDt.Use(1)) {
                    // Oil and radar start their effect 0.5 seconds later, after the save below has
                    // already run.
                    DOVirtual.DelayedCall(0.5f, () => {
                        GameReference.Instance.ResearchDialog.BlockGroup.OnUseMachine1();
                    }, false);

                    dataManager.Save(DataType.BASE);
                    isSuccess = true;
                    isDigFooter = false;
                }
                break;
            case ItemId.RADAR:
                // 発掘画面表示中以外なら発動しない
                if(!isDigGauge) return;
                if(_itemDt.Use(1)) {
                    DOVirtual.DelayedCall(0.5f, () => {
                        GameReference.Instance.ResearchDialog.BlockGroup.OnUseRadar();
                    }, false);

                    dataManager.Save(DataType.BASE);
                    isSuccess = true;
                }
                break;

            default:
                LogErrorFormat("設定されていません。"); 
                break;
        }

        // Input is blocked for 0.2 seconds, then the shop dialog closes and control returns.
        if(isSuccess) {
            BtnControllable = false;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                GameReference.Instance.ShopDialog.Hide(true);
                if(!isDigFooter) GameReference.Instance.ResearchDialog.HideFooter(false);
                BtnControllable = true;
            }, false);
        }
    }
}
