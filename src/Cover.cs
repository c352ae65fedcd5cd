/*
 * A sprite overlay that fades between fully transparent and the alpha it had at Init, using a
 * single DOTween tween that Show and Hide each replace. Show activates the object first and then
 * fades in. Hide fades out first and deactivates the object only when that fade completes, so
 * Visible stays true while the fade runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Cover : ObjectRenderer, IPointerDownHandler {
    /// <summary>
    /// Target alpha for Show, read once from the renderer color at Init, so an alpha set in the
    /// scene is kept.
    /// </summary>
    protected float _alphaDef;

    public float ShowDuration = 0.7f;
    public float HideDuration = 0.35f;

    protected Tween _tw;

    //--------------------------------------------------
    // Init
    //--------------------------------------------------

    public override bool Init()
    {
      if ( !base.Init() ) {
        return false;
      }

      this._alphaDef = this.Renderer.color.a;

      return true;
    }

    //--------------------------------------------------
    // Other
    //--------------------------------------------------

    protected void ClearTw()
    {
      if ( this._tw != null ) {
        this._tw.Kill();
        this._tw = null;
      }
    }
    
    public override void Show( bool isAnim )
    {
      base.Show( isAnim );

      // The running fade is killed first; otherwise a pending hide could deactivate the object
      // after this show.
      ClearTw();

      if ( isAnim ) {
        this.Renderer.Alpha( 0f );
        this._tw = this.Renderer.DOFade( this._alphaDef, this.ShowDuration );
      }
      else {
        this.Renderer.Alpha( this._alphaDef );
      }
    }

    public override void Hide( bool isAnim )
    {
      ClearTw();

      if ( isAnim ) {
        this._tw = this.Renderer.DOFade( 0f, this.HideDuration )
          .OnComplete( () =>
            {
              base.Hide( isAnim );
            }
          );
      }
      else {
        base.Hide( isAnim );
      }
    }


    //--------------------------------------------------
    // EventDelegate
    //--------------------------------------------------
    
    public void OnPointerDown( PointerEventData eventData ) { }
  }
