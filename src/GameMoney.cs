/*
 * A coin or coin bag in the world that jumps out, floats, and can fly to a point where its gold is
 * added. The jump or float tween is kept in _tw so that ReleaseAnim can stop it before another
 * starts, and a finished jump hands off to the float. RunCleanCatch and RunCatch start only from
 * INIT status and set MOVING. RunCatch ends by adding the gold, removing the object and setting
 * CATCHED.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Mivera;

[RequireComponent(typeof(SortingLayerControl))]
public class GameMoney : ObjectBase
{
	[SerializeField]
	protected MoneyType _type;
	[SerializeField]
	protected SortingLayerControl _sorting;
	[SerializeField]
	protected Animator _animator;
	[SerializeField]
	protected GameLight _light;

	protected MoneyStatus _status;
	protected List<SpriteRenderer> _rdrList = new List<SpriteRenderer>();
	[HideInInspector]
	public GameMuseumRoom JoinedRoom;
	[HideInInspector]
	public GameDisplay JoinedDisplay;

	protected int _gold;
	protected Tween _tw;

	protected bool _isCatch;

	public static string ID_TWEEN = "Money";

	public MoneyType Type{ get{ return _type; } }
	public SortingLayerControl Sorting{ get{ return _sorting; } }
	public bool CanTap{ get; protected set; }
	public int Gold {
		get{
			return _gold;
		}	
	}
	public bool IsCatch {get {return _isCatch;} }

	public static GameMoney Create(int gold, MoneyType type, Transform parent)
	{
		string path = type == MoneyType.MONEY ? "Prefabs/World/GameMoneyPrefab" : "Prefabs/World/GameMoneyBagPrefab";
		GameObject instance = Instantiate(Resources.Load(path), parent) as GameObject;
		GameMoney money = instance.GetComponent<GameMoney>();
		money._gold = gold;
		money._type = type;
		money.Init();
		return money;
	}

	public override bool Init()
	{
		if(!base.Init()){
			return false;
		}
		_rdrList.AddRange(GetComponentsInChildren<SpriteRenderer>());
		CanTap = false;

		if(_light != null){
			_light.FadeinAlpha = 0.4f;
			_light.Hide(false);
		}
		return true;
	}
	public void HideContent()
	{
		ReleaseAnim();
		Mivera.Utils.Stop(_animator);
		for(int i=0; i<_rdrList.Count; i++){
			_rdrList[i].enabled = false;
		}
	}
	public void RestoreContent()
	{
		for(int i=0; i<_rdrList.Count; i++){
			_rdrList[i].enabled = true;
		}
		// Random start offset, e.g. a draw of 23 gives 2.3 s, so coins restored together start at
		// different points of their animation.
		float time = Utils.GetRandom(10, 50) * 0.1f;
		RunShow(false, time);
	}
	public override void Remove()
	{
		if(_light != null){
			_light.Hide(false);
		}

		base.Remove();
	}

	protected void ReleaseAnim()
	{
		if(_tw != null){
			_tw.Kill(false);
			_tw = null;
		}
	}

	public void RunShow(bool isSound=true, float time=0f)
	{
		ReleaseAnim();
		AnimJump(time);

		if(_light != null){
			_light.Show(true);
		}

		AnimRoll(time);
		
		if(isSound){
			SoundManager.Instance.PlaySound(SoundType.MoneyAppear, false);
		}
	}
	public void RunCleanCatch(Transform targetTf, Vector2 endPos, Action onComplete=null)
	{
		if(_status != MoneyStatus.INIT){
			return;
		}

		ReleaseAnim();
		Vector2 startPos = transform.position;
		float distance = Vector2.Distance(startPos, targetTf.position);
		// Travels at 120 units per second, e.g. a target 240 units away takes 2 s.
		float time = distance / 120.0f;
		DOVirtual.Float(0.0f, 1.0f, time, (float rate)=>{
			Vector2 pos = Vector2.Lerp(startPos, targetTf.position, rate);
			transform.position = pos;
		}).SetEase(Ease.InSine).OnComplete(()=>{
			// Status is reset to INIT first, since RunCatch ignores any other status.
			_status = MoneyStatus.INIT;
			RunCatch(endPos, onComplete);
		});
		
		_status = MoneyStatus.MOVING;
		CanTap = false;
	}
	public void RunCatch(Vector2 endPos, Action onComplete=null)
	{
		if(_status != MoneyStatus.INIT){
			return;
		}

		ReleaseAnim();
		float distance = Vector2.Distance(transform.position, endPos);
		// Travels at 420 units per second with a 0.2 s floor, e.g. 84 units or less takes 0.2 s
		// and 210 units takes 0.5 s.
		float timeRate = Mathf.Max(distance / 420.0f, 0.2f);

		transform.DOMove(endPos, timeRate).SetEase(Ease.InQuad).OnComplete(()=>{
			RunReceive();
			// The sound plays only when no dialog back buttons are listed and, for a coin tied to
			// a room, only if that room is the museum's current one.
			bool isPlaySnd = GameDialog.BackBtnList.Count <= 0;
			if(JoinedRoom != null){
				// 박물관을 살펴보는 경우
				if(JoinedRoom.Id != GameReference.Instance.Museum.Current.Id){
					isPlaySnd = false;
				}
			}
			if(isPlaySnd){
				SoundManager.Instance.PlaySound(SoundType.MoneyUpdate, false);
			}
			Remove();
			_status = MoneyStatus.CATCHED;
			if(onComplete != null){
				onComplete();
			}
		});
		
		Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.None);
		Sorting.AddOrder(10000);
		for(int i=0; i<_rdrList.Count; i++){
			// Each fade covers the final 0.2 s of the move, so at the 0.2 s floor it starts at
			// once.
			_rdrList[i].DOFade(0f, 0.2f).SetDelay(timeRate - 0.2f);
		}

		_status = MoneyStatus.MOVING;
		CanTap = false;
	}
	protected virtual void RunReceive(){
		DataManager.Instance.GoldAmount.Add(Gold, false, true);
	}
	public void RunCleanAndCatch(Vector2 endPos, Action onComplete=null)
	{
		// After the 16-unit rise, RunCatch sets the default layer, and the two lines after it move
		// the coin to the UI layer instead.
		transform.DOLocalMoveY(16f, 1.5f).SetRelative().SetEase(Ease.Linear).OnComplete(()=>{
			RunCatch(endPos, onComplete);
			Sorting.UpdateLayer(SortingLayerName.UI, MaskInteraction.None);
			Sorting.AddOrder(100);
		}).SetId(ID_TWEEN);
		AnimRoll();
		SoundManager.Instance.PlaySound(SoundType.MoneyAppear, false);

		CanTap = false;
	}
	public void RunFadeout()
	{
		ReleaseAnim();
		SpriteRenderer[] rdrList = GetComponentsInChildren<SpriteRenderer>();
		for(int i=0; i<rdrList.Length; i++){
			rdrList[i].DOFade(0f, 0.2f);
		}
		DOVirtual.DelayedCall(0.2f, ()=>{
			Remove();
		});

		_status = MoneyStatus.CATCHED;
		CanTap = false;
	}

	protected void AnimRoll(float time=0f)
	{
		switch(Type){
			case MoneyType.MONEY :
				float interval = 1.0f/6.0f;
				// The time is converted to sixths of a second, e.g. 0.5 s becomes 3.
				Mivera.Utils.Play(_animator, "Coin", 1f, time / interval);
				break;
			case MoneyType.MONEY_BAG :
				Mivera.Utils.Play(_animator, "CoinBag", 1f);
				break;
		}
	}
	public void AnimJump(float time){
		CanTap = true;

		ReleaseAnim();
		Vector3 pos;
		// A bag jumps in place, while a coin lands about 2 to 12 units to a random side and 0 to 6
		// units up.
		if(Type == MoneyType.MONEY_BAG){
			pos = Vector3.zero;
		}
		else{
			pos = new Vector3(Utils.GetRandom(2, 12), Utils.GetRandom(0, 6), 0f);
			pos.x *= Utils.GetRandomBool() ? 1f : -1f;
		}
		_tw = transform.DOLocalJump(pos, 16f, 1, 0.8f).SetRelative().OnComplete(()=>{
			AnimFloat();
		}).SetId(ID_TWEEN);

		// A time past the 0.8 s jump skips straight to floating at the remainder, e.g. a time of
		// 1.5 gives a float phase of 0.7; otherwise the jump is fast-forwarded.
		if(0.8f <= time){
			_tw.Kill();
			AnimFloat(time - 0.8f);
		}
		else{
			_tw.Goto(time, true);
		}
	}
	protected void AnimFloat(float time=0f)
	{
		ReleaseAnim();

		// With the performance setting off, the coin stays still after landing.
		if(!DataManager.Instance.Game.IsPerformance.Value){
			return;
		}

		Sequence seq = DOTween.Sequence().SetId(ID_TWEEN);
		seq.Append(transform.DOLocalMove(new Vector2(0f, -3f), 1f).SetRelative().SetEase(Ease.OutSine));
		seq.Append(transform.DOLocalMove(new Vector2(0f, 6f), 2f).SetRelative().SetEase(Ease.InOutSine));
		seq.Append(transform.DOLocalMove(new Vector2(0f, -3f), 1f).SetRelative().SetEase(Ease.InSine));
		// Down 3, up 6 and down 3 net zero, so the 4 s loop never drifts, and Goto sets its phase.
		seq.SetLoops(-1);
		seq.Goto(time, true);

		_tw = seq;
	}
}
