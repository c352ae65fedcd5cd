/*
 * Shows a horizontally scrolling set of maps inside one dialog, along with a bottom UI strip, a
 * tab strip for switching stand types and an optional update banner. Init lays the maps out 340
 * units apart. Showing or switching maps slides `_moveContainer` the opposite way, so the selected
 * map sits at the container origin. Each entry point first records `StandType` and
 * `_mapControllable`, then routes through `UpdateMap`. `UpdateMap` redraws the selected map's
 * points and refreshes the prev/next buttons. Hide stores a release callback and calls it once the
 * dialog has gone.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Mivera;

/// <summary>
/// ゲーム：マップ画面クラス
/// </summary>
public class GameMapDialog : GameHorizonDialog
{
	[Space(10)]
	[SerializeField]
	protected List<GameMap> _mapList=new List<GameMap>();
	[SerializeField]
	protected List<GameMapTabButton> _tabBtnList=new List<GameMapTabButton>();

	[SerializeField]
	protected ObjectBase _uiContents;         // UIパーツ
	[SerializeField]
	protected ObjectBase _tabContents;          // タブボタンパーツ
	[SerializeField]
	protected ObjectAnimator _updateAnim;

	[Space(10)]
	[SerializeField]
	protected Transform _moveContainer;
	[SerializeField]
	protected WorldButton _nextBtn;
	[SerializeField]
	protected WorldButton _prevBtn;

	protected int _mapIdx;
	protected bool _mapControllable=true;

	protected DisplayData _dt;

	protected Tween _uiContentsTw;
	protected Tween _tabContentsTw;
	protected Tween _moveTw;

	protected System.Action<bool> _onShowReleaseComplete;


	/// <summary>
	/// Indexes `_mapList` with `_mapIdx`. This assumes the list is non-empty; `UpdateMap` keeps the
	/// index clamped within range.
	/// </summary>
	protected GameMap SelectedMap
	{
		get{return _mapList[_mapIdx];}
	}


	// DisplayDataの取得
	public DisplayData Data
	{
		get{return _dt;}
	}

	/// <summary>
	/// The stand type whose points are currently shown. `OnChangePoint` compares against it to skip
	/// redundant redraws.
	/// </summary>
	public StandType StandType
	{
		get;
		protected set;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	public override bool Init()
	{
		if(!base.Init()){ return false; }

		StandType=StandType.TYPE_1;

		for(int i=0;i<_mapList.Count;i++)
		{
			GameMap map=_mapList[i];

			map.Init();
			// Places map i at x=340*i, for example map 2 at 680. `UpdateMap` then moves the
			// container to -680, which brings that map back to the origin.
			map.transform.localPosition=new Vector2(340*i,0.0f);
		}

		_nextBtn.Alpha=0.6f;
		_prevBtn.Alpha=0.6f;
    
	  return true;
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="isAnim"></param>
	public override void Show(bool isAnim)
	{
		// Logs an exception instead of showing the dialog. Callers must use the overload that
		// takes DisplayData.
		Debug.LogException(new System.Exception("GameUIMapDialog: Show (DisplayData dt, bool isAnim)を利用してください。"));
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="isAnim"></param>
	public void Show(DisplayData dt,bool isAnim)
	{
		_dt=dt;

		// A null DisplayData falls back to TYPE_1. The current `_mapIdx` is kept, so the dialog
		// reopens on the last map viewed.
		StandType type=(_dt!=null)? _dt.StandType: StandType.TYPE_1;
		Show(type,_mapList[_mapIdx].Id,isAnim,true,true,false);
	}

	/// <summary>
	/// 未解放領域を表示（未解放化石ID指定）
	/// </summary>
	/// <param name="type"></param>
	/// <param name="targetFossilId"></param>
	/// <param name="isAnim"></param>
	public void ShowRelease(DisplayData dt,int targetFossilId,bool isAnim)
	{
		_dt=dt;

		StandType type=(_dt!=null)? _dt.StandType: StandType.TYPE_1;
		ShowReleaseByFossilId(type,targetFossilId,isAnim,true,true,true);
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show(StandType type,int mapId,bool isAnim,bool isControlable=true,bool isShowUpdate=true,bool isTab=true)
	{
		StandType=type;
		_mapControllable=isControlable;

		// Selects the map before `base.Show`, so the first frame already shows the correct map
		// position and buttons.
		UpdateMapById(mapId,false);
		base.Show(isAnim);

		SelectedMap.ShowPoints(type,isControlable,0.3f);

		if(isAnim)
		{
			// With animation, the bottom UI and the tabs are hidden at once. They come back
			// together after 0.6 s.
			HideStandardUI(false);

			// 遅延で出す
			DOVirtual.DelayedCall(0.6f,()=>
				{
					ShowStandardUI(true);
					if(isTab){ ShowTabUI(type,true); }
				}
			);

			HideTabUI(false);
		}
		else
		{
			ShowStandardUI(false);
			if(isTab){ ShowTabUI(type,false); }
		}

		GameDisplay updateDisp=GameReference.Instance.Museum.GetDisplay((int)DisplayId.MUSEUM_UPDATE);
		// Resets the update banner below its visible y of -111. This way `ShowUpdateAnim` always
		// slides in from -170.
		if(_updateAnim!=null){ _updateAnim.transform.LocalPositionY(-170); }

		// The banner appears only if the MUSEUM_UPDATE display has been released. It plays after
		// the dialog's ShowDuration plus 0.5 s.
		if(isShowUpdate && updateDisp!=null && updateDisp.Data.IsRelease){ DOVirtual.DelayedCall(ShowDuration+0.5f,()=>{ ShowUpdateAnim(); }); }

		UpdateSend(false);
	}

	/// <summary>
	/// 未解放領域を表示（未解放化石ID指定）
	/// </summary>
	/// <param name="type"></param>
	/// <param name="targetFossilId"></param>
	/// <param name="isAnim"></param>
	public bool ShowReleaseByFossilId(StandType type,int targetFossilId,bool isAnim,bool isControlable,bool isShowUpdate,bool isForce,System.Action<bool> onComplete=null)
	{
		StandType=type;
		_mapControllable=isControlable;

		int mapIdx=0;

		// Takes the last map that can release the fossil. If no map matches, it falls back to map
		// 0.
		for(int i=0;i<_mapList.Count;i++){ if(_mapList[i].CanReleaseByFossilId(targetFossilId)){ mapIdx=i; } }

		bool isShow=_mapList[mapIdx].ShowReleaseByFossilId(type,targetFossilId,isAnim,isControlable,isShowUpdate,isForce);
		if(isShow)
		{
			// The callback is stored only when something will be shown, and `Hide` invokes it
			// later with true. When nothing is shown, it is called at once with false.
			_onShowReleaseComplete=onComplete;
			// Always animated, and tabs are suppressed, regardless of the `isAnim` argument.
			Show(type,_mapList[mapIdx].Id,true,isControlable,isShowUpdate,false);
		}
		else
		{
			if(onComplete!=null){ onComplete(false); }
		}

		return isShow;
	}

	/// <summary>
	/// 未解放領域を表示（展示ID指定）
	/// </summary>
	/// <param name="targetDispId"></param>
	/// <returns></returns>
	public bool ShowReleaseByDispId(StandType type,int targetDispId,bool isAnim,bool isControlable,bool isShowUpdate,bool isForce,System.Action<bool> onComplete=null)
	{
		StandType=type;
		_mapControllable=isControlable;

		int mapIdx=0;

		// Same selection rule as the fossil variant: the last matching map wins, and the default
		// is map 0.
		for(int i=0;i<_mapList.Count;i++){ if(_mapList[i].CanReleaseByDispId(targetDispId)){ mapIdx=i; } }

		bool isShow=_mapList[mapIdx].ShowReleaseByDispId(type,targetDispId,isAnim,isControlable,isShowUpdate,isForce);
		if(isShow)
		{
			_onShowReleaseComplete=onComplete;
			Show(type,_mapList[mapIdx].Id,true,isControlable,isShowUpdate,false);
		}
		else
		{
			if(onComplete!=null){ onComplete(false); }
		}

		return isShow;
	}


	/// <summary>
	/// 非表示
	/// </summary>
	/// <param name="isAnim"></param>
	public override void Hide(bool isAnim)
	{
		// Hides the dialog base, then fires and clears the pending release callback. Clearing it
		// means a second `Hide` does not call it again.
		System.Action endAct=()=>
			{
				base.Hide(isAnim);

				if(_onShowReleaseComplete!=null){ _onShowReleaseComplete(true); }
				_onShowReleaseComplete=null;
			};

		if(isAnim)
		{
			HideStandardUI(true,()=>
				{
					endAct();
					// Map display state is reset only after HideDuration. This way the maps do not
					// visibly change while the dialog is still fading out.
					DOVirtual.DelayedCall(HideDuration,()=>
						{
							for(int i=0;i<_mapList.Count;i++){ _mapList[i].InitShow(); }
						}
					);
				}
			);

			HideTabUI(true);
		}
		else
		{
			endAct();
			for(int i=0;i<_mapList.Count;i++){ _mapList[i].InitShow(); }
		}
	}

	/// <summary>
	/// UIパーツの表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void ShowStandardUI(bool isAnim)
	{
		_uiContentsTw.Clear();

		if(isAnim)
		{
			_uiContents.Show(false);
			_uiContents.transform.LocalPositionY(-87);
			// Slides the UI strip from -87 (hidden) to -137 (shown) over 0.2 s.
			_uiContentsTw=_uiContents.transform.DOLocalMoveY(-137,0.2f);
		}
		else
		{
			_uiContents.Show(false);
			_uiContents.transform.LocalPositionY(-137);
		}
	}

	/// <summary>
	/// UIパーツの非表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void HideStandardUI(bool isAnim,System.Action onComplete=null)
	{
		_uiContentsTw.Clear();

		if(isAnim)
		{
			// The strip is deactivated, and `onComplete` runs, only after the 0.2 s slide back to
			// -87 finishes.
			_uiContentsTw=_uiContents.transform.DOLocalMoveY(-87,0.2f).OnComplete(()=>
				{
					_uiContents.Hide(false);
					if(onComplete!=null){ onComplete(); }
				}
			);
		}
		else
		{
			_uiContents.Hide(false);
			_uiContents.transform.LocalPositionY(-87);
		}
	}

	/// <summary>
	/// タブコンテンツの表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void ShowTabUI(StandType type,bool isAnim)
	{
		_tabContentsTw.Clear();

		DataManager dtMgr=DataManager.Instance;
		// Whether tabs appear depends on two museum displays. FOSSIL_1 controls tab 1,
		// MUSEUM_UPDATE controls tab 2, and either one shows tab 0.
		bool isFrame=dtMgr.Museum.Current.GetDisplay((int)DisplayId.FOSSIL_1).IsRelease;
		bool isSilhouette=dtMgr.Museum.Current.GetDisplay((int)DisplayId.MUSEUM_UPDATE).IsRelease;

		for(int i=0;i<_tabBtnList.Count;i++)
		{
			_tabBtnList[i].RunBack(false);
			_tabBtnList[i].Hide(false);
		}

		if(isFrame)
		{
			_tabBtnList[1].Show(false);
			// Shifts the tab container left by 30 for each extra tab. If both tabs are released,
			// the later -60 wins.
			_tabContents.transform.LocalPositionX(-30);
		}
		if(isSilhouette)
		{
			_tabBtnList[2].Show(false);
			_tabContents.transform.LocalPositionX(-60);
		}
		if(isFrame || isSilhouette){ _tabBtnList[0].Show(false); }

		// TYPE_2, TYPE_3 and TYPE_4 bring tabs 0, 1 and 2 to the front. TYPE_1 leaves every tab at
		// the back.
		switch(type)
		{
			case StandType.TYPE_2: _tabBtnList[0].RunFront(false); break;
			case StandType.TYPE_3: _tabBtnList[1].RunFront(false); break;
			case StandType.TYPE_4: _tabBtnList[2].RunFront(false); break;
		}

		if(isAnim)
		{
			_tabContents.Show(false);
			_tabContents.transform.LocalPositionY(74);
			// Slides the tabs up from 74 (hidden) to 124 (shown).
			_tabContentsTw=_tabContents.transform.DOLocalMoveY(124,0.2f);
		}
		else
		{
			_tabContents.Show(false);
			_tabContents.transform.LocalPositionY(124);
		}
	}

	/// <summary>
	/// タブコンテンツの非表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void HideTabUI(bool isAnim,System.Action onComplete=null)
	{
		_tabContentsTw.Clear();

		if(isAnim)
		{
			_tabContentsTw=_tabContents.transform.DOLocalMoveY(74,0.2f).OnComplete(()=>
				{
					_tabContents.Hide(false);
					if(onComplete!=null){ onComplete(); }
				}
			);
		}
		else
		{
			_tabContents.Hide(false);
			_tabContents.transform.LocalPositionY(74);
		}
	}

	/// <summary>
	/// アップデート表示
	/// </summary>
	protected void ShowUpdateAnim()
	{
		if(_updateAnim==null){ return; }

		_updateAnim.transform.LocalPositionY(-170);
		_updateAnim.transform.DOLocalMoveY(-111,0.5f);
		_updateAnim.Animator.Play("Update",1.0f);
	}

	/// <summary>
	/// マップ：指定化石を取得
	/// </summary>
	/// <param name="fossilId"></param>
	/// <returns></returns>
	public GameMapPoint GetPoint(int fossilId)
	{
		// Searches the maps in list order and returns the first point found for the fossil.
		// Returns null if no map has that fossil.
		for(int i=0;i<_mapList.Count;i++)
		{
			GameMap map=_mapList[i];

			GameMapPoint p=map.GetPoint(fossilId);
			if(p!=null){ return p; }
		}
	
		return null;
	}

	/// <summary>
	/// 捜索ボタン
	/// </summary>
	/// <param name="areaId"></param>
	public void OnSearch(int areaId)
	{
		GameReference.Instance.ResearchDialog.Show(true);
	}

	/// <summary>
	/// 発掘ポイント変更ボタン
	/// </summary>
	/// <param name="standTypeVal"></param>
	public void OnChangePoint(int standTypeVal)
	{
		StandType type=(StandType)standTypeVal;
		// Selecting the type already shown does nothing, so the fossil blink is not reset.
		if(type==StandType) return;

		StandType=type;

		// 化石点滅をリセット
		SelectedMap.InitShow();

		SelectedMap.ShowPoints(type,_mapControllable,0);
	}

	/// <summary>
	/// マップ切替ボタンの状況を更新
	/// </summary>
	/// <param name="isAnim"></param>
	public void UpdateSend(bool isAnim)
	{
		// Shows a button, enables it and moves it to its resting x. The move is animated over 0.5
		// s if `isAnim` is set.
		System.Action<WorldButton,float> RestoreAct=(btn,x)=>
			{
				btn.Show(false);
				btn.BtnControllable=true;

				if(isAnim){ btn.transform.DOLocalMoveX(x,0.5f); }
				else{ btn.transform.LocalPositionX(x); }
			};
		// Hides a button, disables taps and pushes it outward to its hidden x.
		System.Action<WorldButton,float> FadeOutAct=(btn,x)=>
			{
				btn.Hide(false);
				btn.BtnControllable=false;

				if(isAnim){ btn.transform.DOLocalMoveX(x,0.5f); }
				else{ btn.transform.LocalPositionX(x); }
			};

		// 前のマップは存在している場合、移動表示
		if(0<=_mapIdx-1 && _mapList[_mapIdx-1].IsRelease){ RestoreAct(_prevBtn,20); }
		// 前のマップは存在しない場合、移動不能
		else{ FadeOutAct(_prevBtn,-30); }

		// 次のマップは存在している場合、移動表示
		if(_mapIdx+1<_mapList.Count && _mapList[_mapIdx+1].IsRelease){ RestoreAct(_nextBtn,-20); }
		// 次のマップは存在しない場合、移動不能
		else{ FadeOutAct(_nextBtn,30); }
	}

	/// <summary>
	/// マップのインデックス取得
	/// </summary>
	/// <param name="mapId"></param>
	protected int GetMapIdx(int mapId)
	{
		// Returns the first map whose Id matches. An unknown id falls back to index 0.
		for(int i=0;i<_mapList.Count;i++)
		{
			if(_mapList[i].Id==mapId)
			{
				return Mathf.Clamp(i,0,_mapList.Count-1);
			}
		}

		return 0;
	}

	/// <summary>
	/// マップ更新
	/// </summary>
	/// <param name="mapId"></param>
	/// <param name="isAnim"></param>
	public void UpdateMapById(int mapId,bool isAnim=false)
	{
		UpdateMap(GetMapIdx(mapId),isAnim);
	}

	/// <summary>
	/// マップ更新
	/// </summary>
	/// <param name="mapIdx"></param>
	/// <param name="isAnim"></param>
	protected void UpdateMap(int mapIdx,bool isAnim)
	{
		// Clamps the index to 0..Count-1 before anything reads `SelectedMap`.
		_mapIdx=Mathf.Clamp(mapIdx,0,_mapList.Count-1);
		SelectedMap.ShowPoints(StandType,_mapControllable,0);

		_moveTw.Clear();
		// The container moves to -340*index. For index 1, it slides to -340 over 1 s, centring map
		// 1.
		if(isAnim){ _moveTw=_moveContainer.DOLocalMoveX(-340*_mapIdx,1.0f); }
		else{ _moveContainer.LocalPositionX(-340*_mapIdx); }

		UpdateSend(isAnim);
	}

	/// <summary>
	/// マップ：次へボタン
	/// </summary>
	public void OnNext()
	{
		// At the last map the index stays the same. The map is reset and redrawn in place.
		int n=Mathf.Clamp(_mapIdx+1,0,_mapList.Count-1);

		_mapList[n].InitShow();
		UpdateMap(n,true);
	}

	/// <summary>
	/// マップ：戻るボタン
	/// </summary>
	public void OnPrev()
	{
		// At index 0 the clamp keeps the dialog on the first map.
		int n=Mathf.Clamp(_mapIdx-1,0,_mapList.Count-1);

		_mapList[n].InitShow();
		UpdateMap(n,true);
	}
}
