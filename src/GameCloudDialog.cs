/*
 * Cloud backup dialog that shows the last cloud save time, signs in or out through CloudManager
 * and can lay a purchase cover over itself. Show resets the cover to hidden without animation and
 * refreshes the date text. A successful sign-in enables the backup and restore buttons; a failure
 * shows a localized message followed by the error text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameCloudDialog : GameFrameDialog {
    [Space( 10f )]
    [SerializeField]
    public Cover _purchaseCover;

    [SerializeField]
    public WorldButton _backupBtn;
    [SerializeField]
    public WorldButton _restoreBtn;
    [SerializeField]
    protected WorldText _dateTxt;

    //--------------------------------------------------
    // Init系
    //--------------------------------------------------

    public override bool Init()
    {
      if ( !base.Init() ) {
        return false;
      }

      this._purchaseCover.Init();
      // A high sorting order draws the cover above the dialog's other sprites on the same sorting
      // layer.
      this._purchaseCover.Renderer.sortingOrder = 10000;

      return true;
    }

    //--------------------------------------------------
    // Other
    //--------------------------------------------------

    public override void Show( bool isAnim )
    {
      base.Show( isAnim );

      Debug.LogFormat( "Network: {0}", Application.internetReachability );

      this._purchaseCover.Hide( false );

      UpdateView();
    }

    public override void Hide( bool isAnim )
    {
      base.Hide( isAnim );
    }

    public void ShowPurchaseCover()
    {
      // A cover request made while the dialog is hidden is dropped.
      if ( this.Visible == false ) {
        return;
      }

      this._purchaseCover.Show( true );
    }

    public void HidePurchaseCover()
    {
      this._purchaseCover.Hide( true );
    }

    public void UpdateView()
    {
      var date = DataManager.Instance.Game.CloudDate.Value;
      // MinValue means no save is recorded, so the text is left empty.
      if ( date == DateTime.MinValue ) {
        this._dateTxt.Text = string.Empty;
      }
      else {
        var tz = System.TimeZone.CurrentTimeZone;
        var ts = tz.GetUtcOffset( DateTime.Now );
        // The stored date is shifted by the current local UTC offset; for example, 03:00 with a
        // +09:00 offset shows 12:00.
        var ldate = date + ts;
        this._dateTxt.Text = string.Format( "{0} {1} SAVED", ldate.ToShortDateString(), ldate.ToShortTimeString() );
      }
    }

    protected void OnLogin()
    {
      var cm = CloudManager.Instance;
      cm.SignIn( ( isSuccess, errStr ) =>
        {
          if ( isSuccess ) {
            this._backupBtn.BtnEnable = true;
            this._restoreBtn.BtnEnable = true;
          }
          else {
            OSManager.Instance.ShowMessage(
              string.Empty,
              Utils.Localize( "T_CLOUD_LOGIN_FAILED" ) + "\n" + errStr,
              Utils.Localize( "T_OK" ),
              null
              );
          }
        }
        );
    }

    protected void OnLogout()
    {
      var cm = CloudManager.Instance;
      cm.SignOut( () =>
        {
          Debug.Log( "CloudManager: ログアウトしました。" );
        }
        );
    }
  }
