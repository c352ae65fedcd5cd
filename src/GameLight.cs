/*
 * Implements a rotating glow sprite. Create instantiates it from a prefab under a parent, and Init
 * starts it transparent. Show fades it in to FadeinAlpha over 0.2 s and starts an endless relative
 * rotation of -180 degrees every 10 s. Hide can fade it out first, then stops both tweens. ClearTw
 * kills and nulls them.
 */
using DG.Tweening;
using UnityEngine;


public class GameLight : ObjectRenderer
{
	protected Tween	_fadeTw		= null;
	protected Tween	_rotateTw	= null;

	/// <summary>
	/// The alpha that Show fades to or sets directly. It is public so callers can change it before
	/// calling Show.
	/// </summary>
	public	float	FadeinAlpha	= 0.7f;


	public static GameLight Create(Transform parent){
		GameObject	go			= Instantiate(GameResource.Instance.LightPrefab, parent);
		GameLight	light	= go.GetComponent<GameLight>();
		light.Init();
		return light;
	}

	
	public override bool Init(){
		if(!base.Init()){ return false; }
		Renderer.Alpha(0.0f);
		return true;
	}
	
	private void OnDestroy(){
		ClearTw();
	}



	protected void ClearTw(){
		if(_fadeTw != null){
			_fadeTw.Kill(false);
			_fadeTw = null;
		}
		
		if(_rotateTw != null){
			_rotateTw.Kill(false);
			_rotateTw = null;
		}
	}

	public override void Show(bool isAnim){
		// Killing the old tweens first keeps repeated Show calls from stacking several rotation
		// loops.
		ClearTw();

		// The base show is always unanimated because the fade is handled here.
		base.Show(false);
		
		if(isAnim){
			Renderer.Alpha(0.0f);
			_fadeTw 	= Renderer.DOFade(FadeinAlpha, 0.2f);
		} else {
			Renderer.Alpha(FadeinAlpha);
		}

		_rotateTw	=
		transform.
			DOLocalRotate(new Vector3(0.0f, 0.0f, -180.0f), 10.0f, RotateMode.Fast).
			SetRelative(true).
			SetEase(Ease.Linear).
			SetLoops(-1);
			;
	}
	
	public override void Hide(bool isAnim){
		// Only the fade is killed up front. The rotation keeps running during an animated fade-out
		// and is stopped when it completes.
		if(_fadeTw != null){
			_fadeTw.Kill(false);
			_fadeTw = null;
		}
		
		if(isAnim){
			_fadeTw = Renderer.DOFade(0.0f, 0.2f).
				OnComplete(delegate{
					ClearTw();
					base.Hide(isAnim);
				});
		} else {
			ClearTw();
			base.Hide(isAnim);
		}
	}
}
