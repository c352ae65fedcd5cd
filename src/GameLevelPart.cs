/*
 * Displays and levels up one LevelData in a row of UI. The row shows current and max level, a
 * value taken through caller-supplied delegates, the next level's gold price and a blinking NEW or
 * UPDATE badge. Callers must use the Init overload that takes data, because the parameterless Init
 * fails while _lvDt is null. It subscribes to gold changes so that affordability is rechecked.
 * OnLevelup sets _isRunLvup, which turns UpdateView and UpdateBtn into no-ops until a delayed call
 * 0.1 s later clears it and refreshes the row.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GameLevelPart : ObjectBase
{
	[SerializeField] protected ScoreText	_lvTxt;
	[SerializeField] protected ScoreText	_lvMaxTxt;
	[SerializeField] protected ScoreText	_valueTxt;
	[SerializeField] protected GameScoreBalloon	_addBalloon;

	[Space(5.0f)]
	[SerializeField] protected ScoreText	_priceTxt;
	[SerializeField] protected WorldButton	_lvupBtn;

	[SerializeField] protected ObjectRenderer	_newRdr;
	[SerializeField] protected ObjectRenderer	_upRdr;

	/// <summary>
	/// Whether the badge is currently shown. ToggleInfo flips it on each 2 s tick of _newTw.
	/// </summary>
	protected bool	_isToggleInfo		= false;
	/// <summary>
	/// The endless badge blink loop. It is cleared by the extension Clear before a new one is
	/// built, and on destroy.
	/// </summary>
	protected Tween	_newTw				= null;

	protected LevelData			_lvDt;
	/// <summary>
	/// True from the start of a successful level-up until the 0.1 s delayed refresh. Both
	/// UpdateView and UpdateBtn return immediately while it is set.
	/// </summary>
	protected bool	_isRunLvup			= false;
	


	/// <summary>
	/// These are called without a null check whenever _valueTxt is assigned, so they must be set
	/// through Init before UpdateView runs.
	/// </summary>
	public	System.Func<int>	OnGetValue;
	public	System.Func<int, string>	OnGetFormatValueString;



	
	public override bool Init(){
		// The null-data check comes first, so a part without data never subscribes to any event.
		if(_lvDt == null){ return false; }
		if(!base.Init()){ return false; }

		if(_addBalloon != null){
			_addBalloon.OnUpdate += OnUpdateBalloon;
		}

		DataManager.Instance.GoldAmount.OnUpdate		+= OnUpdateGold;
		
		return true;
	}
	public bool Init(LevelData lvDt, System.Func<int> onGetValue, System.Func<int, string> onGetFormatValueString){
		// The data and delegates are stored before Init because Init rejects a null _lvDt.
		_lvDt = lvDt;
		OnGetValue			= onGetValue;
		OnGetFormatValueString	= onGetFormatValueString;
		if(!Init()){ return false; }

		_isRunLvup = false;

		return true;
	}
	
	protected virtual void OnDestroy(){
		if(_addBalloon != null){
			_addBalloon.OnUpdate -= OnUpdateBalloon;
		}

		// GoldAmount belongs to the DataManager singleton, so this handler must be removed or it
		// would keep being invoked for a destroyed part.
		DataManager.Instance.GoldAmount.OnUpdate	-= OnUpdateGold;
		_newTw.Clear(false);
	}


	
	public virtual void  UpdateView(bool isAnim){
		if(_isRunLvup){ return; }

		if(_addBalloon != null){
			_addBalloon.Hide(isAnim);
		}
		
		_lvTxt.Text		= _lvDt.Level.Value.ToString();
		_lvMaxTxt.Text	= "/" + _lvDt.Level.Max.ToString();
		if(_valueTxt != null){
			_valueTxt.Text	= OnGetFormatValueString(OnGetValue());
		}

		// "/max" is placed 3 units right of the level text's right edge, so it follows numbers of
		// any width, for example "7/20" or "12/20".
		_lvMaxTxt.transform.LocalPositionX(_lvTxt.LocalBounds.max.x + 3.0f);
		
		UpdateBtn();
		// This re-enables input, which OnLevelup disabled while its animation runs.
		_lvupBtn.BtnControllable	= true;
		
		UpdateInfo();
	}

	protected void  UpdateBtn(){
		if(_isRunLvup){ return; }
		
		// Next is null at the last level, which gives the "---" price and a disabled button.
		LevelData lvDtNext	= _lvDt.Next;
		// Any exception here is logged and swallowed, so UpdateView and the gold-change handler
		// carry on.
		try {
			if(lvDtNext != null){
				bool	isUsable		= lvDtNext.TargetAmount.CanUse();
				_priceTxt.Text		= string.Format("{0}", lvDtNext.TargetAmount.Gold);
				// An unaffordable price turns CLR_ERROR and the button is disabled, but input
				// stays controllable.
				_priceTxt.Color		= isUsable ? Constants.CLR_NORMAL : Constants.CLR_ERROR;
				_lvupBtn.BtnEnable	= isUsable;
			} else {
				_priceTxt.Text		= "---";
				_priceTxt.Color		= Constants.CLR_NORMAL;
				_lvupBtn.BtnEnable	= false;
			}
		} catch (System.Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	public virtual void OnLevelup(WorldButton btn){
		DataManager	dataMgr		= DataManager.Instance;

		_isRunLvup				= true;
		_lvupBtn.BtnControllable	= false;
		
		
		// The value is sampled before and after Levelup so that the balloon can animate from the
		// old number to the new one.
		int	prevVal	= OnGetValue();
		if(_lvDt.Levelup()){
			dataMgr.Save(DataType.BASE);
		} else {
			// On a failed level-up the button beeps and input and the flag are restored at once,
			// with no save and no animation.
			btn.SoundStatus				= ButtonSoundStatus.BEEP;
			_lvupBtn.BtnControllable	= true;
			_isRunLvup					= false;
			return;
		}
		int	nextVal	= OnGetValue();
		
		if(_addBalloon != null){
			_addBalloon.RunShow(prevVal, nextVal, delegate{
			});
		}

		SoundManager.Instance.PlaySound(SoundType.Levelup, false);
		
		// The flag must be cleared before UpdateView, or it would return early. After the refresh,
		// OnUpdateBalloon sets the value text back to prevVal, overwriting the new value, so later
		// text changes come from the balloon's OnUpdate subscription.
		DOVirtual.DelayedCall(0.1f, delegate{
			_isRunLvup	= false;
			UpdateView(false);

			if(_addBalloon != null){
				_addBalloon.Show(false);
			}
			OnUpdateBalloon(prevVal);
		}, false);
	}

	protected void  OnUpdateBalloon(int value){
		// The implicit bool of a Unity object is false for both null and destroyed objects.
		if(_valueTxt){
			_valueTxt.Text	= OnGetFormatValueString(value);
		}
	}
	
	protected void  OnUpdateGold(Data goldDt){
		// Any change in gold can change whether the next level is affordable, so only the button
		// and price are refreshed.
		UpdateBtn();
	}
	
	public virtual	void  UpdateInfo(){
		// The badge blinks by toggling visibility every 2 s without end. _isToggleInfo is reset
		// first, so the first tick shows the badge.
		System.Action<ObjectRenderer>	setup = delegate(ObjectRenderer rdr){
			if(rdr == null){ return; }

			_isToggleInfo			= false;
			_newTw					=
			DOVirtual.
				DelayedCall(2.0f, delegate{
					ToggleInfo(rdr, !_isToggleInfo);
				}, false).
				SetLoops(-1);
		};

		_newTw.Clear(false);
		if(_newRdr != null){ _newRdr.Hide(false); }
		if(_upRdr  != null){ _upRdr.Hide(false); }
		// NEW uses _newRdr and UPDATE uses _upRdr. Any other type leaves both badges hidden.
		switch(_lvDt.Info.Type){
			case InformationType.NEW:
				setup(_newRdr);
				break;
			case InformationType.UPDATE:
				setup(_upRdr);
				break;
			default:
				break;
		}
		// The info type is consumed here, so the badge blinks only until the next UpdateInfo call
		// clears the loop and hides it.
		_lvDt.Info.Type	= InformationType.NONE;
	}
	
	protected void  ToggleInfo(ObjectRenderer rdr, bool isToggle){
		if(rdr == null){ return; }
		
		_isToggleInfo	= isToggle;
		if(_isToggleInfo){
			rdr.Show(false);
		} else {
			rdr.Hide(false);
		}
	}
}
