/*
 * Shows a framed gift dialog and grants its contents when it is closed. Show hides the tabs,
 * expands the money gauge and sets _isControl. Hide uses that flag to grant items or run a data
 * upgrade once, based on _type. It then restores the UI and hides after a 1-second delay.
 */
using UnityEngine;
using DG.Tweening;

//============================================================
//プレゼントを受け取るダイアログ
//============================================================
public class GameInfoDialog: GameFrameDialog
{
    [SerializeField, Space(10f)]
    protected PresentDialogType _type;
    
    [SerializeField]
    protected WorldButton _closeBtn;

    [SerializeField, Space(10f)]
    protected WorldText _titleTxt;
    
    /// <summary>
    /// True only between a Show and the next Hide, so a repeated Hide skips the grant and hides at
    /// once.
    /// </summary>
    protected bool _isControl = false;
    

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);
        
        //UI
        GameReference.Instance.UI.HideTab(true);
        GameReference.Instance.UI.MoneyGauge.RunExpand(true);

        //closeBtn
        _closeBtn.BtnControllable = true;

        //表示の差し替え
        switch (_type)
        {
            case PresentDialogType.FIRST:
            {
                if (_titleTxt != null)
                {
                    _titleTxt.Text = "present_first_title".Localize();
                }
                
                break;
            }
        }
        
        _isControl = true;
    }
    
    public override void Hide(bool isAnim)
    {
        //データ
        var data = DataManager.Instance;
        
        _closeBtn.BtnControllable = false;
        
        // The flag is cleared right after this block, before the delayed hide runs.
        if (_isControl)
        {
            switch (_type)
            {
                case PresentDialogType.FIRST:
                {
                    // The first-login check runs before the login date is updated and saved.
                    if (data.Game.IsFirstLogin())
                    {
                        data.Player.GetItem(ItemId.BUS).Add(1L);
                        data.Player.GetItem(ItemId.DRINK).Add(1L);
                        data.Player.GetItem(ItemId.OIL).Add(1L);
                        data.Player.GetItem(ItemId.RADAR).Add(1L);
                        data.Game.UpdateLoginDate(data.Network.UtcDateNow);
                        data.Save(DataType.BASE);
                    }

                    break;
                }
                case PresentDialogType.STARTER:
                {
                    data.Upgrade1_2_0();
                    data.Save(DataType.BASE);
                    break;
                }
            }

            // Tabs come back and the base hide runs after 1 second; the money gauge contracts 0.3
            // seconds after that, at 1.3 seconds.
            var seq = DOTween.Sequence();
            seq.AppendInterval(1f);
            seq.AppendCallback(() =>
            {
                DOVirtual.DelayedCall(0.3f, () =>
                {
                    GameReference.Instance.UI.MoneyGauge.RunContract(true);
                });
                
                GameReference.Instance.UI.ShowTab(true);
                base.Hide(isAnim);
            });
        }
        else
        {
            base.Hide(isAnim);
        }

        _isControl = false;
    }
}
