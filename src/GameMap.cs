/*
 * Groups the GameMapPoint children of one map. Init collects every child point, including inactive
 * ones, sorts them by stand type then fossil id, and sets each point's Parent. ShowPoints hides
 * all points and reveals, 0.1 s apart, those whose CanShow passes for a stand type. The
 * ShowRelease methods pick points newly released by a fossil or display and reveal them with a
 * light once that stagger would have finished. _pointTwList holds the stagger tweens so that the
 * next ShowPoints call can clear them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class GameMap : ObjectBase
{
	[SerializeField] protected	int		_id;
	[SerializeField] protected	SortingLayerControl		_sorting;

	protected List<GameMapPoint>	_pointList	= new List<GameMapPoint>();
	protected List<Tween>	_pointTwList	= new List<Tween>();


	
	public int                  Id         { get { return _id; } }
	public SortingLayerControl  Sorting    { get { return _sorting; } }
	public bool                 IsRelease  {
		get {
			// True if at least one point is visible under TYPE_ALL, and false for a map with no
			// points.
			for(int i = 0;i < _pointList.Count;i++){
				if(_pointList[i].CanShow(StandType.TYPE_ALL)){ return true; }
			}
			return false;
		}
	}


	
	public override bool Init(){
		if(!base.Init()){ return false; }

		// Passing true to GetComponentsInChildren also includes points on inactive objects.
		GameMapPoint[]	points		= GetComponentsInChildren<GameMapPoint>(true);
		_pointList.AddRange(points);
		// The order is ascending stand type, then ascending fossil id within the same type, using
		// plain subtraction of the enum and int values.
		_pointList.Sort((a, b)=>{
			if(a.StandType == b.StandType){ return (a.FossilId - b.FossilId); }
			return (a.StandType - b.StandType);
		});
		for(int i = 0;i < _pointList.Count;i++){
			_pointList[i].Parent	= this;
		}
		
		return true;
	}


	public void InitShow(){
		// Every point goes back to controllable and full alpha, undoing the 0.6 alpha and disabled
		// state that ShowReleaseInner gives points of other stand types.
		Sorting.UpdateLayer(SortingLayerName.MapDialog, MaskInteraction.VisibleInsideMask);
		for(int i = 0;i < _pointList.Count;i++){
			GameMapPoint	point		= _pointList[i];
			point.Controllable	= true;
			point.Point.Renderer.Alpha(1.0f);
		}
	}
	
	public GameMapPoint GetPoint(int fossilId){
		for(int i = 0;i < _pointList.Count;i++){
			// Returns the first point with that fossil id, or null if no point has it.
			if(_pointList[i].FossilId == fossilId){ return _pointList[i]; }
		}
		return null;
	}

	public void ShowPoints(StandType type, bool isControlable, float delay = 0.3f){
		// The extension Clear(false) is applied to the previous tweens before the list is emptied,
		// so callbacks from an earlier call are not kept in it.
		_pointTwList.Clear(false);
		_pointTwList.Clear();
		
		System.Action<GameMapPoint, float>	showPoint	= delegate(GameMapPoint ctl, float delay2){
			Tween	tw		= DOVirtual.
									DelayedCall(delay2, delegate{
										ctl.Show(true);
										if(!isControlable){
											ctl.Controllable	= false;
										}
									}, true);
			_pointTwList.Add(tw);
		};
		
		int	cnt	= 0;
		for(int i = 0;i < _pointList.Count;i++){
			GameMapPoint	point		= _pointList[i];
			point.Sorting.UpdateLayer(SortingLayerName.MapDialog, MaskInteraction.VisibleInsideMask);
			// Every point is hidden first. Points left non-controllable stay hidden here, because
			// their Show returns early until InitShow or ShowReleaseInner sets Controllable again.
			point.Hide(false);
			if(point.CanShow(type)){
				// Only shown points advance cnt. With the default 0.3 delay, the first three
				// appear at 0.3, 0.4 and 0.5 s.
				showPoint(point, (0.1f * cnt) + delay);
				cnt++;
			}
		}
	}
	
	public bool CanReleaseByFossilId(int fossilId){
		for(int i = 0;i < _pointList.Count;i++){
			if(_pointList[i].CanReleaseByFossilId(fossilId)){ return true; }
		}
		return false;
	}
	public bool CanReleaseByDispId(int dispId){
		for(int i = 0;i < _pointList.Count;i++){
			if(_pointList[i].CanReleaseByDispId(dispId)){ return true; }
		}
		return false;
	}

	public bool ShowReleaseByFossilId(StandType type, int targetFossilId, bool isAnim, bool isControlable, bool isShowUpdate, bool isForce){
		List<GameMapPoint>	newList	= new List<GameMapPoint>();
		DataManager	dtMgr		= DataManager.Instance;
		int				cnt		= 0;
		for(int i = 0;i < _pointList.Count;i++){
			GameMapPoint	point	= _pointList[i];
			if(point.CanShow(type)){
				// cnt counts every point visible for type, including released ones, and is used to
				// time the release reveal after the ShowPoints stagger.
				cnt++;
			}
			if(!point.CanReleaseByFossilId(targetFossilId)){ continue; }

			CollectionData	collDt	= dtMgr.Collection.GetById(point.FossilId);
			// Only points whose own fossil has no collected parts are announced. Setting
			// Controllable to false makes a pending ShowPoints callback skip them, so they first
			// appear through the delayed reveal.
			if(collDt == null || collDt.Target.PartCnt.Value <= 0){
				point.Controllable	= false;
				newList.Add(point);
			}
		}
		return ShowReleaseInner(type, newList, cnt, isControlable, isShowUpdate, isForce);
	}
	public bool ShowReleaseByDispId(StandType type, int targetDispId, bool isAnim, bool isControlable, bool isShowUpdate, bool isForce){
		List<GameMapPoint>	newList	= new List<GameMapPoint>();
		int				cnt		= 0;
		for(int i = 0;i < _pointList.Count;i++){
			GameMapPoint	point	= _pointList[i];
			if(point.CanShow(type)){
				cnt++;
			}
			if(!point.CanReleaseByDispId(targetDispId)){ continue; }

			// Unlike the fossil variant, every point released by this display is announced,
			// whatever its parts count.
			point.Controllable	= false;
			newList.Add(point);
		}
		return ShowReleaseInner(type, newList, cnt, isControlable, isShowUpdate, isForce);
	}
	
	protected bool ShowReleaseInner(StandType type, List<GameMapPoint> pointList, int showCnt, bool isControlable, bool isShowUpdate, bool isForce){
		// The method returns false and schedules nothing only when the list is empty and isForce
		// is off. With isForce, the sound still plays with no points.
		if(!isForce && pointList.Count <= 0){ return false; }
		
		DOVirtual.
			DelayedCall(0.1f * showCnt + 0.3f + 0.5f, delegate{
				for(int i = 0;i < pointList.Count;i++){
					GameMapPoint	point		= pointList[i];
					DOVirtual.
						DelayedCall(0.1f * i, delegate{
							// Controllable must be true first, because Show returns early
							// otherwise. isForce=true skips the CanShow check, and isLight adds
							// the glow.
							point.Controllable	= true;
							point.Show(StandType.TYPE_ALL, true, true, true);
							if(type != point.StandType){
								// A point of another stand type is still revealed, but dimmed to
								// 0.6 alpha and left untappable.
								point.Point.Renderer.Alpha(0.6f);
								point.Controllable	= false;
							} else if(!isControlable){
								point.Controllable	= false;
							}
						}, true);
				}
				SoundManager.Instance.PlaySound(SoundType.MapPointAppear, false);
			}, false);
		return true;
	}
}
