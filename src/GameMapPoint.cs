/*
 * A tappable dig point on a GameMap. ReleaseType decides when it may appear. DISPLAY needs the
 * configured museum display to be released. FOSSIL needs the configured fossil's collection to be
 * complete. PIECE needs collection data for the point's own fossil to be released. Show replays a
 * drop animation and can add a short-lived GameLight. UpdateView chooses the sprite and heights by
 * stand type and sets the name and NEW badge from collection data. Controllable gates Show, the
 * pointer handlers and OnTap.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


[RequireComponent(typeof(SortingLayerControl))]
public class GameMapPoint : ObjectBase, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	/// <summary>
	/// GameMap.Init assigns this. MapId dereferences it, so it must be set before MapId is read.
	/// </summary>
	public		GameMap		Parent;

	[SerializeField]		protected	int				_fossilId;

	[Space(10.0f)]
	[SerializeField]		protected	ObjectRenderer	_point;
	[SerializeField]		protected	ObjectRenderer	_shadowRdr;

	[SerializeField]		protected	WorldText		_nameTxt;

	[SerializeField]		protected	ObjectBase		_newRdr;

	[SerializeField]		protected	SortingLayerControl		_sorting;


	/// <summary>
	/// Its int value forms the sprite name suffix in UpdateView and sets the point and shadow
	/// heights.
	/// </summary>
	[SerializeField]		protected	StandType		_standType		= StandType.TYPE_1;

	[Space(10.0f)]
	[SerializeField]		protected	MapPointReleaseType	ReleaseType			= MapPointReleaseType.DISPLAY;
	/// <summary>
	/// These are compared against the ids passed to CanReleaseBy*, and each is used only for its
	/// matching ReleaseType.
	/// </summary>
	[SerializeField]		protected	int					_releaseFossilId	= -1;
	[SerializeField]		protected	int					_releaseDispId		= -1;

	/// <summary>
	/// When false, the point ignores Show, presses, clicks and taps. GameMap toggles it to stage
	/// reveals.
	/// </summary>
	public						bool		Controllable		= true;

	public			UnityEvent	OnClick			= new UnityEvent();

	protected		Tween		_tw				= null;
	/// <summary>
	/// The resting local position, captured at Init. The drop animation in Show starts and ends
	/// relative to its y value.
	/// </summary>
	protected		Vector3		_basePos		= Vector3.zero;


	
	public int						MapId				{ get { return Parent.Id; } }
	public StandType		StandType		{ get { return _standType; } }
	public int						FossilId			{ get { return _fossilId; } }
	public ObjectRenderer	Point				{ get { return _point; } }
	public SortingLayerControl	Sorting		{ get { return _sorting; } }



	public override bool Init(){
		if(!base.Init()){ return false; }
		_basePos	= transform.localPosition;
		return true;
	}
	
	protected void OnDestroy(){
		_point.Renderer.DestroySprite();
	}

	
	public bool CanReleaseByFossilId(int fossilId){
		// All three conditions must hold: FOSSIL release type, a matching id, and existing
		// collection data that IsComplete reports as complete.
		if(ReleaseType != MapPointReleaseType.FOSSIL){ return false; }
		if(fossilId != _releaseFossilId){ return false; }
		
		CollectionData	collDt	=
			DataManager.Instance.Collection.GetById(_releaseFossilId);
		if(collDt == null){ return false; }
		if(!collDt.Target.IsComplete){ return false; }
		
		return true;
	}
	public bool CanReleaseByDispId(int dispId){
		// This requires DISPLAY release type, a matching id, and a museum display that exists and
		// whose data is released.
		if(ReleaseType != MapPointReleaseType.DISPLAY){ return false; }
		if(dispId != _releaseDispId){ return false; }
		
		GameDisplay	disp	=
			GameReference.Instance.Museum.GetDisplay(_releaseDispId);
		if(disp == null || !disp.Data.IsRelease){ return false; }

		return true;
	}

	public bool CanShow(StandType standType){
		DataManager	dtMgr	= DataManager.Instance;
		// TYPE_ALL matches every stand type. Any other value must equal this point's own stand
		// type.
		if(standType != StandType.TYPE_ALL && StandType != standType){ return false; }
		
		switch(ReleaseType){
			case MapPointReleaseType.DISPLAY:
				if(!CanReleaseByDispId(_releaseDispId)){ return false; }
				break;
			case MapPointReleaseType.FOSSIL:
				if(!CanReleaseByFossilId(_releaseFossilId)){ return false; }
				break;
			// PIECE checks the collection entry for this point's own _fossilId instead of a
			// configured release id.
			case MapPointReleaseType.PIECE:
				CollectionData	collDt	= dtMgr.Collection.GetById(_fossilId);
				if(collDt == null || !collDt.IsRelease){ return false; }
				break;
			// Other release types add no condition, so such a point shows whenever its stand type
			// matches.
			default: break;
		}
		
		return true;
	}

	public override void Show(bool isAnim){
		Show(StandType.TYPE_ALL, isAnim, false, false);
	}
	public void Show(StandType standType, bool isAnim, bool isLight, bool isForce){
		// isForce bypasses only CanShow, and a non-controllable point is never shown.
		if(!Controllable){ return; }
		if(!isForce && !CanShow(standType)){ return; }
		
		base.Show(isAnim);
		
		UpdateView();
		
		GameLight	light			= null;
		if(isLight){
			// The light is parented at the point's center and drawn at order 200 inside the
			// MapDialog mask. It stays 1 s, fades over 0.2 s, and is removed 0.2 s later.
			light = GameLight.Create(transform);
			light.transform.localPosition	= Vector3.zero;
			
			light.Renderer.sortingLayerName		= SortingLayerName.MapDialog.ToString();
			light.Renderer.maskInteraction		= SpriteMaskInteraction.VisibleInsideMask;
			light.Renderer.sortingOrder			= 200;
			
			light.Show(true);
			DOVirtual.DelayedCall(1.0f, delegate{
				light.Hide(true);
				DOVirtual.DelayedCall(0.2f, delegate{
					light.Remove();
				}, false);
			}, false);
		}

		if(isAnim){
			// The point starts 12 units above rest, falls to 2 below over 0.5 s, then settles in
			// 0.1 s. For example, rest y 100 goes 112, then 98, then 100.
			transform.LocalPositionY(_basePos.y + 12.0f);
			Sequence	seq	= DOTween.Sequence();
			seq.Append(transform.DOLocalMoveY(_basePos.y - 2.0f, 0.5f).SetEase(Ease.Linear));
			seq.Append(transform.DOLocalMoveY(_basePos.y       , 0.1f).SetEase(Ease.Linear));
		}
	}

	public void UpdateView(){
		// The old sprite is destroyed before it is replaced, and the name is world_map_dig_point
		// followed by the stand type's int value.
		_point.Renderer.DestroySprite();
		_point.Renderer.sprite	= GameResource.Instance.MapAtlas.GetSprite(string.Format("world_map_dig_point{0}", (int)StandType));
		switch(StandType){
			case StandType.TYPE_4:
				_point.transform.LocalPositionY(8.0f);
				_shadowRdr.transform.LocalPositionY(-24.0f);
				break;
			case StandType.TYPE_3:
				_point.transform.LocalPositionY(6.0f);
				_shadowRdr.transform.LocalPositionY(-22.0f);
				break;
			default:
				_point.transform.LocalPositionY(4.0f);
				_shadowRdr.transform.LocalPositionY(-20.0f);
				break;
		}
			
		DataManager		dtMgr		= DataManager.Instance;
		CollectionData	collDt		= dtMgr.Collection.GetById(_fossilId);
		// The NEW badge shows when there is no collection data or no parts collected yet. Without
		// data, the name is "????" at 100.
		if(collDt != null){
			_nameTxt.UpdateText(collDt.Target.NameRaw, collDt.Target.NamePercent);
			if(0 < collDt.Target.PartCnt.Value){
				_newRdr.Hide(false);
			} else {
				_newRdr.Show(false);
			}
		} else {
			_nameTxt.UpdateText("????", 100);
			_newRdr.Show(false);
		}
	}

	public void OnTap(){
		// A tap opens the dig selection only when the point is controllable and the map dialog has
		// data whose Own is null.
		if(!Controllable){ return; }
		DisplayData	mapDt	= GameReference.Instance.MapDialog.Data;
		if(mapDt == null){ return; }
		if(mapDt.Own != null){ return; }
		
		GameReference.Instance.DigDialog.ShowSelect(mapDt, _fossilId, true);
		
		SoundManager.Instance.PlaySound(SoundType.Select, false);
		OSManager.Instance.RunFeedback(FeedbackType.Light);
	}
	
	public void OnPointerDown(PointerEventData eventData){
		if(!Controllable){ return; }
		// Pressing moves the point to 0 and releasing moves it back to its stand type's height
		// as UpdateView sets it: 8 for TYPE_4, 6 for TYPE_3, else 4.
		_point.transform.LocalPositionY(0.0f);
	}
	public void OnPointerUp(PointerEventData eventData){
		if(!Controllable){ return; }
		// These heights match the ones UpdateView sets for each stand type.
		_point.transform.LocalPositionY((StandType == StandType.TYPE_4)? 8.0f: (StandType == StandType.TYPE_3)? 6.0f: 4.0f);
	}
	public void OnPointerClick(PointerEventData eventData){
		if(!Controllable){ return; }
		// Clicks are passed to listeners of the OnClick UnityEvent.
		OnClick.Invoke();
	}
}
