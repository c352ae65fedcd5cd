/*
 * Asks the player to pay a fossil's dig price and, once paid, hands off to the research dialog.
 * Show works on the display's already owned fossil (DIG mode), while ShowSelect takes a fossil id
 * that is added to the museum on success (SELECT mode). Both record the display data and fossil id
 * that OnOk later reads, and both go through UpdateView to price the button.
 */
using UnityEngine;

public class GameDigDialog : GameFrameDialog
{
    protected enum Type
    {
        SELECT = 1,
        DIG,
    }

    [SerializeField]
    protected Animator _anim;
    [SerializeField]
    protected WorldText _priceTxt;
    [SerializeField]
    protected WorldButton _okBtn;

    protected DisplayData _displayDt;
    protected int _fossilId;
    protected Type _type = Type.DIG;

    /// <summary>
    /// The parameterless overload only logs an exception pointing callers to Show(DisplayData,
    /// bool); nothing is shown.
    /// </summary>
    public override void Show(bool isAnim)
    {
        Debug.LogException(new System.Exception("GameMapDialog: Show (DisplayData dt, bool isAnim)を利用してください。"));
    }

    public void Show(DisplayData dt, bool isAnim)
    {
        base.Show(isAnim);

        _type = Type.DIG;
        _displayDt = dt;
        _fossilId = _displayDt.Own.Target.Id;

        _okBtn.BtnControllable = true;

        UpdateView(_displayDt.Own.Target);
    }

    public override void Hide(bool isAnim)
    {
        Mivera.Utils.Stop(_anim);
        base.Hide(isAnim);
    }

    public void ShowSelect(DisplayData dt, int fossilId, bool isAnim)
    {
        base.Show(isAnim);

        _type = Type.SELECT;
        _displayDt = dt;
        _fossilId = fossilId;

        _okBtn.BtnControllable = true;

        FossilData fossilDt = FossilData.Create(_fossilId);
        UpdateView(fossilDt);
    }


    protected void UpdateView(FossilData fossilDt)
    {
        DataManager dm = DataManager.Instance;

        // 支払い金額
        int price = fossilDt.StageEt.DigPrice;
        // The OK button is enabled only when the gold can cover the price; otherwise the price is
        // tinted with the error color.
        bool isBuy = dm.GoldAmount.CanUse(price);

        _priceTxt.Text = price.ToString();
        _priceTxt.Color = isBuy ? Color.white : Constants.CLR_ERROR;
        _okBtn.BtnEnable = isBuy;

        Mivera.Utils.Play(_anim, "Dialog_RewardDig", 1f);

        GameReference.Instance.Tutorial.ShowTutorial(5);
    }

    public void OnOk(WorldButton btn)
    {
        DataManager dm = DataManager.Instance;
        FossilData fossilDt = FossilData.Create(_fossilId);

        // Locked before paying so repeated taps cannot pay twice; it is unlocked again only when
        // payment fails.
        _okBtn.BtnControllable = false;
        GameReference.Instance.Tutorial.UpdateTutorial(5, null);

        if (dm.GoldAmount.Use(fossilDt.StageEt.DigPrice))
        {            
            if (_type == Type.SELECT)
            {
                // Only SELECT mode adds the fossil to the current museum and assigns the new owned
                // fossil to the display before research starts.
                var own = dm.Museum.Current.AddFossil(_fossilId, true);
                _displayDt.Own = own;

                // 欠片
                CollectionData clct = dm.Collection.GetById(_fossilId);
                if (clct != null && 0 < clct.PieceCnt && 0 < clct.PieceTargetPartId)
                {
                    // The piece's target part is added to the new fossil only while the
                    // collection's own target has no parts yet.
                    if (clct.Target.PartCnt.Value <= 0) { own.Target.AddPartCnt(clct.PieceTargetPartId, true); }
                }

                GameReference.Instance.DisplayStatusDialog.UpdateDisplay();
                GameReference.Instance.DisplayStatusDialog.UpdateDigBtnView();
            }

            this.Hide(true);
            GameReference.Instance.MapDialog.Hide(true);
            GameReference.Instance.ResearchDialog.Show(_displayDt, true);
        }
        else
        {
            btn.SoundStatus = ButtonSoundStatus.BEEP;
            _okBtn.BtnControllable = true;
        }
    }
}
