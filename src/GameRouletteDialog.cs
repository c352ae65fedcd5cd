/*
 * Runs a prize roulette dialog with eight-or-more parts: Show fills the parts with coin and item
 * prizes, marks two random parts with rare markers, then starts a spin loop that advances an angle
 * every 1/30 s and highlights the part under it. OnStop only raises a flag; the loop itself slows
 * the spin, and once the speed reaches zero it picks the result part, applies a per-part end
 * offset and calls RunDecide once per Show. The fields _angle, _angleSpeed, _isStop, _isReceive
 * and _prevPart are shared between Show, RunStart, OnStop and the looping callback, so Show must
 * reset them before RunStart runs.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;

public class GameRouletteDialog : GameFrameDialog
{
	[SerializeField] protected GameRouletteRare _rare0;
	[SerializeField] protected GameRouletteRare _rare1;
	[Space(10.0f)]
	[SerializeField] protected ObjectBase _title;
	[SerializeField] protected List<GameRoulettePart> _partList = new List<GameRoulettePart>();
	[SerializeField] protected WorldButton _stopBtn;
	[SerializeField] protected WorldButton _closeBtn;
	[SerializeField] protected WorldText _titleTxt;
	
	
	
	public RouletteType Type {
		protected set;
		get;
	}
	
	
	
	
	/// <summary>
	/// Current wheel angle in degrees, kept in [0, 360) by NormarizeAngle; divided by the part
	/// angle it gives the highlighted index.
	/// </summary>
	protected float _angle = 0.0f;
	/// <summary>
	/// Degrees per second; set to 720 in Show and lowered only while _isStop is true.
	/// </summary>
	protected float _angleSpeed = 0.0f;
	protected GameRoulettePart _prevPart = null;
	
	/// <summary>
	/// Starts true in Show so OnStop is ignored until RunStart clears it, which stops a press
	/// before the wheel spins.
	/// </summary>
	protected bool _isStop = false;
	/// <summary>
	/// Ensures the result is granted at most once per Show.
	/// </summary>
	protected bool _isReceive = false;
	
	protected Tween _rouletteTw;
	/// <summary>
	/// True between Show and Hide, so Hide restores the tab bar and money gauge only when Show
	/// actually ran.
	/// </summary>
	protected bool _isControl = false;
	



	public override bool Init ()
	{
		if( !base.Init() ){ return false; }

		Type = RouletteType.REWARD;
		return true;
	}






	protected void OnDestroy ()
	{
		_rouletteTw.Clear( false );
		_rouletteTw = null;
	}






	public void Show (RouletteType type, bool isAnim)
	{
		Type = type;
		Show( isAnim );
	}
	public override void Show (bool isAnim)
	{
		// A second Show while open is ignored, so the spin state below is reset only once per
		// opening.
		if( Visible ){ return; }
		base.Show( isAnim );
		
		_isControl = true;
		_isStop    = true;
		_isReceive = false;
		_prevPart  = null;
		
		_angleSpeed = 720.0f;
		_rouletteTw.Clear( false );
		_rouletteTw = null;
		_stopBtn.Hide( false );
		_stopBtn.BtnEnable       = true;
		_stopBtn.BtnControllable = true;
		_closeBtn.Hide( false );
		// The close button sits where the stop button is; it stays hidden until a result is
		// decided.
		_closeBtn.transform.localPosition = _stopBtn.transform.localPosition;
		
		_rare0.Hide( false );
		_rare1.Hide( false );
		_title.Hide( false );
		if( Type == RouletteType.DAILY ){
			_title.Show( false );
			_titleTxt.Text = Utils.Localize( "daily_title" );
		}

		InitPartType();
		for( int i=0; i<_partList.Count; i++ ){
			_partList[i].HideHighlight();
		}
		GameReference.Instance.UI.MoneyGauge.RunExpand( true );
		
		// Shuffle is applied to a copy so _partList keeps the order InitPartType and the angle
		// math rely on.
		List<GameRoulettePart> partList = new List<GameRoulettePart>();
		partList.AddRange( _partList.ToArray() );
		partList.Shuffle();
		const float tweenDur = 0.8f;
		// Timeline: after 0.8 s the two rare markers appear 0.2 s apart, and 0.8 s after that the
		// spin starts and the stop button shows.
		DOVirtual.DelayedCall( tweenDur, () => {
			// The first two entries of the shuffled copy get _rare0 and _rare1; this needs at
			// least two parts.
			for( int i=0; i<2; i++ ){
				GameRoulettePart part = partList[i];
				GameRouletteRare rare = null;
				switch( i ){
					case 0 : rare = _rare0; break;
					case 1 : rare = _rare1; break;
				}
				
				if( part != null && rare != null ){
					const float dur = 0.2f;
					DOVirtual.DelayedCall( i*dur, () => {
						rare.transform.position = part.transform.position;
						rare.Show( true );
						part.RunRare();
					});
				}
			}
			
			DOVirtual.DelayedCall( tweenDur, () => {
				
				RunStart();
				_stopBtn.Show( true );
			});
		});

	}
	public override void Hide (bool isAnim)
	{
		_rouletteTw.Clear( false );
		_rouletteTw = null;
		if( _isControl ){
			GameReference.Instance.UI.ShowTab( isAnim );
			GameReference.Instance.UI.MoneyGauge.RunContract( true );
		}
		_isControl = false;
		base.Hide( isAnim );
	}





	protected void InitPartType ()
	{
		// Coin prizes scale with the number of released displays, e.g. 3 released displays make a
		// 100-coin slot worth 300; with none, every coin prize is 0.
		int dispCnt = DataManager.Instance.Museum.Current.Display.List.Count( value => value.IsRelease );
		
		// ボーナス
		List<RoulettePartType> itemTypeList = new List<RoulettePartType>(){
			RoulettePartType.DRINK,
			RoulettePartType.RADAR,
			RoulettePartType.BUS,
			RoulettePartType.OIL
		};
		itemTypeList.Shuffle();
		
		// Three layouts exist, each filling indexes 0 to 7 and using all four shuffled item types
		// once; any value other than 1 or 2 takes the default layout. The third argument differs
		// per slot (-10, -5 or 0).
		switch( Utils.GetRandom(0,2) ){
		case 1:
			_partList[0].SetType( itemTypeList[0], 2,    -10.0f, false );
			_partList[1].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			
			_partList[2].SetType( itemTypeList[1], 1, -5.0f, false );
			_partList[3].SetType( RoulettePartType.COIN, 200*dispCnt, 0.0f, false );
			
			_partList[4].SetType( itemTypeList[2], 2,    -10.0f, false );
			_partList[5].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			
			_partList[6].SetType( itemTypeList[3], 1,    -5.0f, false );
			_partList[7].SetType( RoulettePartType.COIN, 200*dispCnt, 0.0f, false );
			break;
		case 2:
			_partList[0].SetType( itemTypeList[0], 1,    -5.0f, false );
			_partList[1].SetType( itemTypeList[1], 1,    -5.0f, false );
			_partList[2].SetType( RoulettePartType.COIN, 300*dispCnt, 0.0f, false );
			_partList[3].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			
			_partList[4].SetType( itemTypeList[2], 1,    -5.0f, false );
			_partList[5].SetType( itemTypeList[3], 1,    -5.0f, false );
			_partList[6].SetType( RoulettePartType.COIN, 200*dispCnt, 0.0f, false );
			_partList[7].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			break;
		default:
			_partList[0].SetType( RoulettePartType.COIN, 500*dispCnt, -10.0f, false );
			_partList[1].SetType( itemTypeList[0], 1,    -5.0f, false );
			_partList[2].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			
			_partList[3].SetType( itemTypeList[1], 1,    -5.0f, false );
			_partList[4].SetType( RoulettePartType.COIN, 300*dispCnt, 0.0f, false );
			
			_partList[5].SetType( itemTypeList[2], 1,    -5.0f, false );
			_partList[6].SetType( RoulettePartType.COIN, 100*dispCnt, 0.0f, false );
			
			_partList[7].SetType( itemTypeList[3], 1,    -5.0f, false );
			break;
		}
		
	}
	




	protected void RunStart ()
	{
		DataManager dtMgr = DataManager.Instance;
		
		// With 8 parts each part covers 45 degrees.
		float unitAngle = 360.0f / _partList.Count;
		float dur = 1.0f / 30.0f;
		// The callback repeats every tick through SetLoops(-1) until it clears its own tween after
		// the wheel stops.
		_rouletteTw = DOVirtual.DelayedCall( dur, () => {
			// The index is taken before this tick's move, so the highlight trails the angle by one
			// tick while spinning; on the stopping tick the angle does not move, so it matches.
			int partIdx = Mathf.FloorToInt( _angle / unitAngle );
			
			if( _prevPart != null ){ _prevPart.HideHighlight(); }
			
			bool isStop = false;
			if( _isStop ){
				// Slows by 12 degrees per second each tick, so from 720 it takes 60 ticks (about 2
				// s) to stop; each spinning tick at full speed moves 24 degrees.
				_angleSpeed -= 360.0f * dur;
				if( _angleSpeed <= 0.0f ){
					isStop = true;
				}
			}
			if( !isStop ){
				float dAngle = _angleSpeed * dur;
				_angle += dAngle;
				_angle = NormarizeAngle( _angle );
			}

			_partList[partIdx].ShowHighlight();
			_prevPart = _partList[partIdx];
			
			if( isStop ){
				_rouletteTw.Clear( false );
				_rouletteTw = null;
				_stopBtn.Hide( true );
				DOVirtual.DelayedCall( 0.6f, () => {
					_prevPart.HideHighlight();
					// The end offset shifts the sampled angle, e.g. angle 88 with offset -5 gives
					// 93, so with 45-degree parts the result becomes index 2 instead of 1.
					float resultAngle = NormarizeAngle( _angle - (_partList[partIdx].OffsetEndAngle) );
					// The modulo keeps the index in range if the offset pushes the angle to the
					// last boundary.
					int resultIdx = Mathf.FloorToInt( resultAngle / unitAngle ) % _partList.Count;
					
					if( partIdx != resultIdx ){
						partIdx = resultIdx;
					}
					
					// Guards against granting the prize again while the dialog stays open.
					if( !_isReceive ){
						_partList[partIdx].RunDecide();
						_isReceive = true;
						
						if( Type == RouletteType.DAILY ){
							// For the daily roulette, the network UTC time is stored as the last
							// login after the prize is decided.
							dtMgr.Game.UpdateLoginDate( dtMgr.Network.UtcDateNow );
						}
					}
					
					_closeBtn.Show( true );
					
				});
			}
		}, true );
		_rouletteTw.SetLoops( -1 );
		
		// Runs after the tween is created but before its first callback, so the first tick sees
		// the wheel spinning.
		_isStop = false;
		
	}
	/// <summary>
	/// Corrects by one turn only, e.g. 372 becomes 12 and -5 becomes 355; inputs must lie within
	/// [-360, 720).
	/// </summary>
	protected float NormarizeAngle( float angle )
	{
		if( (360.0f) <= angle ){
			angle -= 360.0f;
		} else if( angle < 0.0f ){
			angle += 360.0f;
		}
		return angle;
	}
	public void OnStop ()
	{
		// Repeated presses and presses before the spin starts are ignored.
		if( _isStop ){ return; }
		_isStop = true;
		// The button is disabled one short delay later rather than in the press handler itself.
		DOVirtual.DelayedCall( 0.01f, () => {
			_stopBtn.BtnEnable       = false;
			_stopBtn.BtnControllable = false;
		});
	}
}
