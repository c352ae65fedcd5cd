/*
 * Shows the price and a preview for building a stand, and spends the money when OK is pressed.
 * Callers must use the Show overload that takes DisplayData; _dt keeps that data for OnOk. A
 * successful purchase saves the data, moves to the target room after 1 second if needed, and
 * closes both this dialog and the select dialog. Without enough money, the button beeps and stays
 * usable.
 */
using System;
using Mivera;
using UnityEngine;
using DG.Tweening;

//============================================================
//スタンドを作成するダイアログ
//============================================================
public class GameMakeDialog: GameFrameDialog
{
    [SerializeField]
    protected ScoreText _priceTxt;

    [SerializeField]
    protected WorldButton _okBtn;

    [SerializeField]
    protected Animator _contentsAnim;
    
    protected DisplayData _dt;


    public override void Show(bool isAnim)
    {
        // The parameterless Show only logs and never opens the dialog.
        Debug.LogException(new Exception("GameUIMakeDialog: Show (DisplayData dt, bool isAnim)を利用してください。"));
    }
    
    public void Show(DisplayData dt, bool isAnim)
    {
        // Set before base.Show, so _dt is already in place when anything reacts to the show.
        _dt = dt;
        base.Show(isAnim);
        
        var canUseMoney = _dt.StandAmount.CanUse();
        
        //金額
        _priceTxt.Text = $"{_dt.StandAmount.Gold}";
        _priceTxt.Color = canUseMoney ? Color.white : Constants.CLR_ERROR;
        
        //使用可能
        _okBtn.BtnEnable = canUseMoney;
        _okBtn.BtnControllable = true;

        // The OK button is enabled only when CanUse is true, and the price turns to the error
        // colour otherwise.
        if (GameReference.Instance.Museum.Current.Id == dt.RoomId)
        {
            //アニメ。表示したあとにセットはしたくない
            Mivera.Utils.Play(_contentsAnim, "Dialog_MakeStand");
        }
        else
        {
            // Maps the room to a preview clip; for example, room 4 gives "Dialog_Make2F". Unlisted
            // ids keep "Floor2".
            var floorStr = "Floor2";
            switch (dt.RoomId)
            {
                case 2: floorStr = "Floor2"; break;
                case 3: floorStr = "Floor3"; break;
                case 4: floorStr = "2F"; break;
                case 5: floorStr = "Floor2"; break;
                case 6: floorStr = "Floor3"; break;
            }
            var animStr = $"Dialog_Make{floorStr}";
            
            // Started with a 0 argument, then played again once ShowDuration has passed.
            Mivera.Utils.Play(_contentsAnim, animStr, 0f);
            DOVirtual.DelayedCall(ShowDuration, () =>
            {
                Mivera.Utils.Play(_contentsAnim, animStr);
            });
        }   
    }
    
    public override void Hide(bool isAnim)
    {
        Mivera.Utils.Stop(_contentsAnim);
        base.Hide(isAnim);
    }
    
    public void OnOk(WorldButton btn)
    {
        if (_dt == null)
        {
            return;
        }
        
        var data = DataManager.Instance;
        var museum = GameReference.Instance.Museum;
        // Disabled first so repeated taps cannot spend twice; it is re-enabled only when the
        // purchase fails.
        _okBtn.BtnControllable = false;
        
        switch (_dt.StandStatus)
        {
            // The first display of a closed floor (rubble, from GameFloorButton) opens the floor.
            case StandStatus.RUBBLE:
            case StandStatus.IS_EMPTY:
            {
                // Use spends the amount only when enough money is available; the false branch
                // leaves the data untouched.
                if (_dt.StandAmount.Use())//マネーセーフ
                {
                    //ムーブ
                    museum.UpdateMoveType(MuseumMoveType.MANUAL, MuseumMoveLock.MAKE);
                    
                    //マーチャン表示開始
                    _dt.MakeStand();
                    
                    //データ反映
                    data.SyncData();
                    data.Save(DataType.BASE);

                    //清掃
                    try
                    {
                        data.Museum.Current.UpdateCleanerRelease(true);
                    }
                    catch (Exception e)
                    {
                        Debug.Log($"{e}");
                    }

                    //ガワコントローラー
                    var display = museum.GetDisplay(_dt.Id);
                    if (display != null)
                    {
                        display.Stand.Controllable = false;
                    }
                    
                    // The callback reads _dt when it fires one second later, not when it is
                    // scheduled.
                    DOVirtual.DelayedCall(1.0f, () =>
                    {
                        //フロア移動が必要か
                        var curRoomId = museum.Current.Id;
                        var nextTargetRoomId = _dt.RoomId;
                        if (curRoomId != nextTargetRoomId)
                        {
                            //おくが最新なのでコンテンツの影響を消す
                            museum.Current.UpdateDisplay(museum.Current.NewestDisplay.DisplayId);
                            museum.MoveRoom(museum.GetRoom(nextTargetRoomId));
                        }

                        museum.Current.UpdateDisplay(_dt.Id);
                    });
                    
                    //終了
                    try
                    {
                        // Errors from either hide are logged, so the purchase steps above are not
                        // affected.
                        Hide(true);
                        GameReference.Instance.SelectDialog.Hide(false, true);
                    }
                    catch (Exception e)
                    {
                        Debug.Log($"{e}");
                    }
                }
                else
                {
                    // Failing to pay plays the beep sound and hands control back to the button.
                    btn.SoundStatus = ButtonSoundStatus.BEEP;
                    _okBtn.BtnControllable = true;
                }
                
                break;
            }
            // Any other stand status opens the map dialog instead of building.
            default:
            {
                //戻る
                GameReference.Instance.MapDialog.Show(true);
                
                //非表示
                Hide(true);
                break;
            }
        }
    }
}
