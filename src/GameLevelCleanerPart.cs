/*
 * Shows one room's cleaner level row. The row is shown or hidden by its release state. At level 0
 * it shows the lock with a green unlock button, and above level 0 a blue level-up button with the
 * value. When a level-up newly gives the room a cleaner, it hides the museum status dialog and
 * moves the view to that room.
 */
using UnityEngine;

public class GameLevelCleanerPart : GameLevelPart
{
	[SerializeField] protected ObjectRenderer _lockRdr;
	[SerializeField] protected ObjectRenderer _btnLblRdr;
	[SerializeField] protected ObjectRenderer _btnUpRdr;
	[SerializeField] protected ObjectRenderer _btnDownRdr;
	[SerializeField] protected ObjectRenderer _valueUnitRdr;

	public bool IsRelease    { get { return _lvDt.IsRelease; } }

	
	/// <summary>
	/// Only the three button renderers get DestroySprite here, because they are the ones UpdateView
	/// reassigns. Then the base class drops its event subscriptions.
	/// </summary>
	protected override void OnDestroy(){
		_btnLblRdr.Renderer.DestroySprite();
		_btnUpRdr.Renderer.DestroySprite();
		_btnDownRdr.Renderer.DestroySprite();
		base.OnDestroy();
	}


	
	public override void OnLevelup(WorldButton btn){
		// The room is looked up by the level data's Id, and IsCleaner is read before the base
		// level-up runs, so a false-to-true change can be detected afterwards.
		GameMuseumRoom room = GameReference.Instance.Museum.GetRoom(_lvDt.Id);
		bool prevIsCleaner = room.IsCleaner;
		base.OnLevelup(btn);
		
		// This runs even when the base Levelup failed and returned early. In that case IsCleaner
		// stays unchanged and no move happens.
		room.UpdateCleaner(true);
		if(!prevIsCleaner && room.IsCleaner){
			GameReference.Instance.MuseumStatusDialog.Hide(false);
			room.Parent.MoveRoom(room, true);
		}
	}

	public override void  UpdateView(bool isAnim){
		// Visibility follows IsRelease on every call, even during a level-up, while the rest of
		// the refresh waits until _isRunLvup is cleared.
		if(!IsRelease){ Hide(false); }
		else { Show(false); }
		if(_isRunLvup){ return; }
		base.UpdateView(isAnim);
		
		// Level 0 means the row is still locked. For each button renderer the old sprite is
		// destroyed before the atlas sprite is assigned, and the size is set again to 56x26.
		if(_lvDt.Level.Value <= 0){
			_lockRdr.Show(false);
			_valueUnitRdr.Hide(false);
			_valueTxt.Hide(false);
			_btnLblRdr.Renderer.DestroySprite();
			_btnLblRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_label_unlock");
			_btnUpRdr.Renderer.DestroySprite();
			_btnUpRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_btn_green");
			_btnUpRdr.Renderer.size = new Vector2(56.0f, 26.0f);
			_btnDownRdr.Renderer.DestroySprite();
			_btnDownRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_btn_green_push");
			_btnDownRdr.Renderer.size = new Vector2(56.0f, 26.0f);
		} else {
			_lockRdr.Hide(false);
			_valueUnitRdr.Show(false);
			_valueTxt.Show(false);
			_btnLblRdr.Renderer.DestroySprite();
			_btnLblRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_label_levelup");
			_btnUpRdr.Renderer.DestroySprite();
			_btnUpRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_btn_blue");
			_btnUpRdr.Renderer.size = new Vector2(56.0f, 26.0f);
			_btnDownRdr.Renderer.DestroySprite();
			_btnDownRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("game_btn_blue_push");
			_btnDownRdr.Renderer.size = new Vector2(56.0f, 26.0f);
		}
	}
}
