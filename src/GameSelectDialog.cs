/*
 * Runs the display-selection overlay for the current museum room: Show rebuilds one select button
 * per display and one floor button per floor-type partition, lifts the displays above a dimming
 * mask, and opens the close-button bar. UpdateView decides which buttons appear, unlocking select
 * buttons one after another and floor buttons only for released displays, and Hide reverses all of
 * this. StartSelect and StopSelect are paired through _selectTw and _isControl, so the displays'
 * sorting layer is restored only when a matching Show ran.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameSelectDialog : GameDialog
{
	[SerializeField] protected Transform _frameTopTf;
	[SerializeField] protected Transform _frameBottomTf;
	
	[Space(10)]
	
	
	[SerializeField] protected Transform        _moveContainer;
	public Transform MoveContainer {
		get { return _moveContainer; }
	}
	[SerializeField] protected Transform        _btnContainer;
	public Transform BtnContainer {
		get { return _btnContainer; }
	}
	[SerializeField] protected Transform        _displayContainer;
	public Transform DisplayContainer {
		get { return _displayContainer; }
	}
	[SerializeField]
	protected SortingLayerControl _btnSorting;
	
	[Space(10)]
	
	[SerializeField] protected ObjectBase       _closeContents;
	[SerializeField] protected WorldButton      _closeBtn;
	[SerializeField] protected WorldButton      _cllBtn;
	[SerializeField] protected WorldButton      _mapBtn;
	[SerializeField] protected WorldButton      _studyBtn;
	
	[Space(10)]
	
	[SerializeField] protected ObjectRenderer   _lightMask;
	
	[Space(10)]
	
	[SerializeField] protected Material  _displayMat;
	
	
	[Space(10)]
	
	[SerializeField] protected GameTutorialPoint _point;
	
	
	[Space(10)]
	
	[SerializeField] protected ObjectRenderer    _updateRdr;
	
	
	/// <summary>
	/// Buttons created by the last Show; they are removed and rebuilt on every Show.
	/// </summary>
	protected List<WorldButton> _btnList = new List<WorldButton>();
	

	
	
	public override void Show (bool isAnim)
	{
		base.Show( isAnim );
		
		for( int i=0; i<_btnList.Count; i++ ){
			// Old buttons are removed first so repeated Show calls do not stack duplicates.
			_btnList[i].Remove();
		}
		_btnList.Clear();
		_updateTw.Clear( false );
		
		GameMuseumRoom room = GameReference.Instance.Museum.Current;
		List<GameDisplay> dispList = room.DisplayList;
		List<GamePartition> partList = room.PartitionList;
		
		for( int i=0; i<dispList.Count; i++ ){
			GameSelectButton btn = GameSelectButton.Create( _btnContainer );
			_btnList.Add( btn );
			btn.Data = dispList[i].Data;
			btn.transform.localPosition = dispList[i].transform.localPosition;
			// Z is zeroed so the button shares a plane with the other buttons, whatever the
			// display's depth.
			btn.transform.LocalPositionZ( 0.0f );
		}
		
		for( int i=0; i<partList.Count; i++ ){
			GamePartitionFloor part = partList[i] as GamePartitionFloor;
			if( part == null ){ continue; }
			// Only vertical and horizontal floor partitions get a floor button; other floor types
			// are skipped.
			switch( part.Type ){
				case PartitionType.VERTICAL_FLOOR:
				case PartitionType.HORIZONTAL_FLOOR:
					break;
				default:
					continue;
			}
			GameFloorButton btn = GameFloorButton.Create( _btnContainer );
			_btnList.Add( btn );
			btn.Partition = part;
			btn.transform.localPosition = part.transform.localPosition + part.OffsetSelectPos;
			btn.transform.LocalPositionZ( 0.0f );
		}
		
		_btnSorting.InitList( true );
		// The buttons are drawn 8000 orders above the room's base so they sit over the room's
		// objects.
		_btnSorting.AddOrder( room.BaseOrder + 8000 );
		
		
		UpdateView();
		
		StartSelect();
		
		UpdateMenuContents( false );
		ShowUIContents( isAnim );
		
		_isControl = true;
		
	}
	public override void Hide (bool isAnim)
	{
		Hide( true, isAnim );
	}
	/// <summary>
	/// showTab lets a caller close the overlay without bringing the tab bar back.
	/// </summary>
	public void Hide (bool showTab, bool isAnim)
	{
		_updateTw.Clear( false );
		if( isAnim ){
			for( int i=0; i<_btnList.Count; i++ ){
				_btnList[i].Hide( true );
			}
			// Only the animated path fades the update marker; the non-animated path leaves it as
			// it is.
			_updateTw = _updateRdr.Renderer.DOFade( 0.0f, HideDuration );
		}
		
		
		HideUIContents( isAnim );
		
		if( showTab ){
			GameReference.Instance.UI.ShowTab( true );
		}
		
		
		base.Hide( isAnim );
		// Clears the shared back-button list, so back presses no longer reach this overlay.
		GameDialog.BackBtnList.Clear();
		
		
		// StopSelect runs only after a matching Show, so a Hide on an overlay that never opened
		// leaves the displays' layers alone.
		if( _isControl ){
			StopSelect();
		}
		
		_isControl = false;
	}
	
	protected void ShowUIContents (bool isAnim)
	{
		_closeTw.Clear( false );
		
		_closeContents.Show( false );
		// The close button stays unusable until the slide-in finishes, so it cannot be pressed
		// mid-animation.
		_closeBtn.BtnControllable = false;
		if( isAnim ){
			_closeContents.transform.LocalPositionY( -100.0f );
			_closeTw = _closeContents.transform.DOLocalMoveY( 0.0f, 0.5f ).OnComplete( () => {
				_closeBtn.BtnControllable = true;
			});
		} else {
			_closeContents.transform.LocalPositionY( 0.0f );
			_closeBtn.BtnControllable = true;
		}
	}
	protected void HideUIContents (bool isAnim)
	{
		_closeTw.Clear( false );
		
		_closeBtn.BtnControllable = false;
		if( isAnim ){
			_closeTw = _closeContents.transform.DOLocalMoveY( -100.0f, 0.5f ).OnComplete(() => {
				_closeContents.Hide( false );
			});
		} else {
			_closeContents.Hide( false );
		}
	}
	
	public void UpdateMenuContents (bool isAnim = true)
	{
		// The close button's X is reset each time before it may be moved left of the study button
		// below.
		_closeBtn.transform.PositionX( 0.0f );
		if( 0 < DataManager.Instance.Collection.GetCompCntAll() ){
			// The argument animates only when the button was hidden, so an already shown button is
			// not replayed.
			_cllBtn.Show( !_cllBtn.Visible );
			_mapBtn.Show( !_mapBtn.Visible );
		} else {
			_cllBtn.Hide( false );
			_mapBtn.Hide( false );
		}
		
		if( GameReference.Instance.StudyDialog.GetIsExists() ){
			_studyBtn.Show( false );
		} else {
			_studyBtn.Hide( false );
		}
		// Keeps the close button left of the study button, e.g. with the study button at x 30 the
		// close button moves to 30 - 48 - 4 = -22.
		if( _studyBtn.Visible ){
			const float marginX = 4.0f;
			if( _studyBtn.transform.localPosition.x - 48.0f - marginX < _closeBtn.transform.localPosition.x ){
				_closeBtn.transform.LocalPositionX( _studyBtn.transform.localPosition.x - 48.0f - marginX );
			}
		}
		
		
		
	}
	
	
	/// <summary>
	/// Fade tween of the dimming mask, shared by StartSelect and StopSelect so one can kill the
	/// other.
	/// </summary>
	protected Tween _selectTw = null;
	protected Tween _closeTw = null;
	protected Tween _updateTw = null;
	protected bool _isControl = false;
	
	public void StartSelect ()
	{
		_selectTw.Clear( false );
		
		List<GameDisplay> dispList = GameReference.Instance.Museum.Current.DisplayList;
		for( int i=0; i<dispList.Count; i++ ){
			// Moving displays to the Dialog layer without masking draws them above the dimming
			// mask, so they stay bright while the rest of the room darkens.
			dispList[i].Stand.OrderEnable = false;
			dispList[i].Sorting.UpdateLayer( SortingLayerName.Dialog, MaskInteraction.None );
		}
		
		_lightMask.Renderer.Alpha( 0.0f );
		_selectTw = _lightMask.Renderer.DOFade( 0.5f, 0.2f );
	}
	public void StopSelect ()
	{
		if( _selectTw != null ){
			// Kills the fade-in so it cannot overwrite the fade-out started below.
			_selectTw.Kill();
			_selectTw = null;
		}
		
		List<GameDisplay> dispList = GameReference.Instance.Museum.Current.DisplayList;
		// Displays return to the Default layer only after the mask fades out, so they do not drop
		// behind it mid-fade.
		_selectTw = _lightMask.Renderer.DOFade( 0.0f, 0.2f ).OnComplete( () => {
			for( int i=0; i<dispList.Count; i++ ){
				dispList[i].Stand.OrderEnable = true;
				dispList[i].Sorting.UpdateLayer( SortingLayerName.Default, MaskInteraction.VisibleInsideMask );
			}
		});
	}
	
	
	
	public void UpdateView ()
	{
		DataManager dtMgr = DataManager.Instance;

		MuseumData museDt = dtMgr.Museum.Current;
		
		CollectionData resCompDt = dtMgr.Collection.GetById( 1201 );
		
		
		// Starts true so the first select button is always shown; afterwards it holds whether the
		// previous shown button was released, which chains unlocking one display at a time.
		bool isCheckSellBtn = true;
		// True only when collection 1201 exists and its target has been completed at least once.
		bool isReserchComp = (resCompDt != null && 0 < resCompDt.Target.CompCnt.Value)? true : false;
		
		
		
		_updateTw.Clear( false );
		
		
		_updateRdr.Hide( false );
		for( int i=0; i<_btnList.Count; i++ ){
			// Every button is hidden first, so only those the rules below accept end up visible.
			_btnList[i].Hide( false );
			_btnList[i].BtnEnable = true;
			
			GameSelectButton selBtn = _btnList[i] as GameSelectButton; 
			if( selBtn != null ){
				if( selBtn.Type == SelectButtonType.ADD && selBtn.Data.StandStatus != StandStatus.NONE ){
					selBtn.Hide( false );
				}
				if( (selBtn.Data != null && selBtn.Data.IsRelease) || isCheckSellBtn ){
					if( !selBtn.Visible ){
						selBtn.Show( i*0.05f, true );
					}
					
					if( i == 0 ){
						// The tutorial pointer sits 18 units above the first button, only when
						// that first entry is a select button.
						_point.transform.position = selBtn.transform.position + new Vector3(0.0f, 18.0f, 0.0f);
					}
				
					isCheckSellBtn = (selBtn.Data != null)? selBtn.Data.IsRelease : false;
					// Display 101 being released does not unlock the next button until collection
					// 1201 is completed.
					if( isCheckSellBtn && selBtn.Data.Id == 101 && !isReserchComp ){
						isCheckSellBtn = false;
					}
				}
			} else {
				GameFloorButton floorBtn = _btnList[i] as GameFloorButton;
				if( floorBtn != null ){
					// Partitions without a target display never get a floor button.
					if( floorBtn.Partition.TargetDisplayId < 0 ){ continue; }
					
					FloorData floorDt = museDt.GetFloor( floorBtn.Partition.TargetFloorId );
					DisplayData dispDt = museDt.GetDisplay( floorBtn.Partition.TargetDisplayId );
					// If the floor or display data is missing but the display is released, the
					// button is shown disabled with the update marker 22 units above it.
					if( floorDt == null || dispDt == null ){
						if( dispDt != null && dispDt.IsRelease ){
							floorBtn.Show( false );
							floorBtn.BtnEnable = false;
							_updateRdr.Show( false );
							_updateRdr.Renderer.Alpha( 1.0f );
							_updateRdr.transform.localPosition = floorBtn.transform.localPosition + new Vector3(0.0f, 22.0f, 0.0f);
							continue;
						}
					} else {
						// With both records present, the button is shown only when the display is
						// released and the floor is not yet released.
						if( !floorDt.IsRelease && dispDt.IsRelease ){
							floorBtn.Show( false );
						} else {
							floorBtn.Hide( false );
						}
						continue;
					}
				}
			}
			
		}
		
		GameReference.Instance.Tutorial.ShowTutorial( 3 );


	}
	
	
	
	public void OnSelect ()
	{
		
	}
}
