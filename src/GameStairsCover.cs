/*
 * Slides a cover from local Y 400 to -400 in a straight line over half the given duration: FadeIn
 * turns it 180 degrees and leaves it shown, FadeOut keeps it upright and hides it at the end. Each
 * call first clears the previous slide, and Init starts the cover hidden.
 */
using UnityEngine;
using DG.Tweening;


public class GameStairsCover : ObjectBase
{

	protected Tween _tw;

		
	public override bool Init ()
	{
		if( !base.Init() ){ return false; }

		Hide( false );
		
		return true;
	}


	public void FadeIn (float dur, System.Action onComp = null)
	{
		_tw.Clear( false );
		Show( false );
		transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
		transform.LocalPositionY( 400.0f );
		// Only half of dur is used for the slide, e.g. dur 1.0 moves it in 0.5 s.
		_tw = transform.DOLocalMoveY( -400.0f, dur*0.5f ).SetEase( Ease.Linear ).OnComplete( () => {
			if( onComp != null ){ onComp(); }
		}).SetEase( Ease.Linear );
	}
	public void FadeOut (float dur, System.Action onComp = null)
	{
		_tw.Clear( false );
		Show( false );
		transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		transform.LocalPositionY( 400.0f );
		_tw = transform.DOLocalMoveY( -400.0f, dur*0.5f ).SetEase( Ease.Linear ).OnComplete( () => {
			// Hidden before the callback runs, so the callback sees the cover already gone.
			Hide( false );
			if( onComp != null ){ onComp(); }
		}).SetEase( Ease.Linear );
	}
}
