/*
 * Dialog that pauses the museum while open and shows an ad object revealed by a mask that scales
 * vertically. Show(isPlayers, delay, isAnim) makes the cover active but transparent at once. After
 * the delay it fades the cover in and opens the mask. Hide closes the mask, resumes the museum
 * once and hands off to the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameAdDialog : GameDialog {
    [SerializeField]
    protected GameObject _adObj;

    [SerializeField]
    protected Transform _mask;

    protected bool _isShow;

    //--------------------------------------------------
    // Init
    //--------------------------------------------------

    public override bool Init()
    {
      if ( !base.Init() ) {
        return false;
      }

      this._adObj.SetActive( false );

      return true;
    }

    //--------------------------------------------------
    // Data
    //--------------------------------------------------

    public override void Show( bool isAnim )
    {
      Show( true, 0f, isAnim );
    }

    public void Show( bool isPlayers, float delay, bool isAnim )
    {
      base.Show( isAnim );

      GameReference.Instance.Game.PauseMuseum();
      // Pairs this pause with exactly one ResumeMuseum in Hide, even if Hide is called again.
      this._isShow = true;

      this._cover.Init();
      this._cover.Show( false );
      // Alpha 0 keeps the cover, already shown, invisible until the delayed fade.
      this._cover.Renderer.Alpha( 0f );

      if ( isAnim ) {
        HidePlayers( false );

        // The false argument makes the delay follow Time.timeScale.
        DOVirtual.DelayedCall( delay, () =>
          {
            // A hide before the delay ends leaves the dialog hidden.
            if ( !this.Visible ) {
              return;
            }
            this._cover.Show( isAnim );
            if ( isPlayers ) {
              this.ShowPlayers( isAnim );
            }
          }
        , false );
      }
      else {
        this._cover.Show( isAnim );
        if ( isPlayers ) {
          this.ShowPlayers( isAnim );
        }
      }
    }

    public override void Hide( bool isAnim )
    {
      this.HidePlayers( isAnim );

      if ( this._isShow ) {
        GameReference.Instance.Game.ResumeMuseum();
        this._isShow = false;
      }

      base.Hide( isAnim );
    }

    public void ShowPlayers( bool isAnim )
    {
      this._adObj.SetActive( true );

      if ( isAnim ) {
        this._mask.ScaleY( 0f );

        // The open height is 0.8 in both branches, not 1.
        this._mask.DOScaleY( 0.8f, this.ShowDuration );
      }
      else {
        this._mask.ScaleY( 0.8f );
      }
    }

    public void HidePlayers( bool isAnim )
    {
      if ( isAnim ) {
        // The ad object is switched off only after the mask finishes closing.
        this._mask.DOScaleY( 0f, this.HideDuration )
          .OnComplete( () =>
            {
              this._adObj.SetActive( false );
            }
          );
      }
      else {
        this._adObj.SetActive( false );
      }
    }
  }
