/*
 * Drives one on-screen museum visitor or player character across a room's tile grid, chaining
 * DOTween moves and delays through completion callbacks. Create and Init place the character,
 * SetMaster supplies animation, speed and a pattern list, and RunStartToExit builds the list of
 * displays to visit, walks the entry path and hands control to UpdatePattern. UpdatePattern runs
 * one pattern at a time; each pattern calls it back when done, until the list ends and the
 * character exits or, for the player, starts over. RunMove finds a tile route and OnRunMove tweens
 * along it one tile at a time, while RunMoveFloor moves between rooms over a separate floor grid.
 * The shared state includes _tw (the current timed step, which RunInvate can kill), _lastTilePos
 * and the pending-invite flag that each move step checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mivera;
using DG.Tweening;

public class GamePerson : ObjectBase, IMuseumOrder
{
	/// <summary>
	/// Id given to tweens created here through SetId, so they can be found or killed together by
	/// that id.
	/// </summary>
	public static string ID_TWEEN = "Person";

	[SerializeField]
	private PersonType _type = PersonType.ADULT;
	[SerializeField]
	private int _id;
	public PersonType Type { get { return _type; } set { _type = value; } }
	/// <summary>
	/// Dog and cat visitors get money bags with an animal label in RunEmote.
	/// </summary>
	public bool IsAnimal { get { return Type == PersonType.DOG || Type == PersonType.CAT; } }
	public PersonSex Sex { get; protected set; } = PersonSex.M;

	public int Id { get { return _id; } set { _id = value; } }
	public ObjectRenderer PersonRenderer { get { return _personRdr; } }
	public ObjectRenderer ReflectRenderer { get { return _reflectRdr; } }
	public SortingLayerControl Sorting { get { return _sorting; } }
	public SortingLayerControl EmoteSorting { get { return _emoteSorting; } }
	public bool CanTap { get; protected set; }
	public bool IsBus { get; protected set; }
	/// <summary>
	/// PLAYER is split by Id: 1 is the player and 2 the doctor; any other PLAYER id is neither.
	/// </summary>
	public bool IsPlayer { get { return Type == PersonType.PLAYER && Id == 1; } }
	public bool IsDoctor { get { return Type == PersonType.PLAYER && Id == 2; } }
	/// <summary>
	/// Room whose tile grid drives positions and pathfinding. RunThrough, RunEntry, RunMove and
	/// OnRunMove use it without a null check, so it must be set before those are called.
	/// </summary>
	public GameMuseumRoom JoinedRoom { get; set; } = null;

	/// <summary>
	/// Last applied status and direction. UpdateDirection skips unchanged pairs, and RestoreContent
	/// replays them.
	/// </summary>
	public PersonStatus _status;
	public PersonDirection _direction = PersonDirection.NONE;

	/// <summary>
	/// Multiplies animation speed and divides the per-tile move time in GetSpeed.
	/// </summary>
	protected float _speedRate = 1;
	protected List<PersonPattern> _patternList = new List<PersonPattern>();
	/// <summary>
	/// Starts at -1 because UpdatePattern increments before it reads, so the first pattern used is
	/// index 0.
	/// </summary>
	protected int _patternIdx = -1;
	protected bool _isRun = false;
	/// <summary>
	/// Tile the character stands on or is heading to. RunMove sets it to the goal before the walk
	/// starts, so RunMoveRelay and RunStroll work from the destination.
	/// </summary>
	protected Vector2Int _lastTilePos = Vector2Int.zero;
	/// <summary>
	/// Relay cell reserved in front of a display. Its IsPerson flag is cleared when the character
	/// moves on or exits.
	/// </summary>
	protected RelayEntity _lastStandEt = null;

	/// <summary>
	/// Route cursors for the floor and tile pathfinders, and the tile grid UpdateId that _finding
	/// was last built from.
	/// </summary>
	protected int _floorFindingIdx = -1;
	protected int _findingIdx =	 -1;
	protected int _tileUpdateId = -1;

	/// <summary>
	/// Per-character offset added to every tile-to-world conversion and subtracted before
	/// converting back, so characters on one tile are drawn apart.
	/// </summary>
	protected Vector2 _offsetPos = Vector2.zero;
	/// <summary>
	/// Route step at which a rest or lost pause happens, or -1 for none.
	/// </summary>
	protected int _restIdx = -1;

	protected SoundType _invateSoundType = SoundType.PersonTap;
	/// <summary>
	/// Queue of planned display visits, consumed from the front by RunMoveDisplay.
	/// </summary>
	protected List<DispEntity> _dispEtList = new List<DispEntity>();
	/// <summary>
	/// The default is an empty action, so Remove can call it without a null check. The static hooks
	/// below are null-checked at each use.
	/// </summary>
	public System.Action<GamePerson> OnRemove = (ctl) => { };
	public static System.Action<GamePerson> OnVisit = null;
	public static System.Action<GamePerson, DisplayData> OnDisplay = null;

	[SerializeField]
	protected Animator _animator = null;
	[SerializeField]
	protected ObjectRenderer _personRdr = null;
	[SerializeField]
	protected ObjectRenderer _reflectRdr = null;
	[SerializeField]
	protected Animator _emoteAnim = null;
	[Space(10), SerializeField]
	protected SortingLayerControl _sorting = null;
	[SerializeField]
	protected SortingLayerControl _emoteSorting = null;

	protected Pathfinding _floorFinding = null;
	protected Pathfinding _finding = null;

	public bool LostEnable = false;
	public bool RestEnable = false;

	/// <summary>
	/// When true, OnRunMove skips rest stops, and RunManual starts no patterns.
	/// </summary>
	protected bool _isManual = false;
	/// <summary>
	/// A positive value makes UpdatePattern move to that floor before the next pattern.
	/// </summary>
	protected int _reserveMoveFloorId = -1;
	protected DateTime _lastMoveDate = DateTime.MinValue;

	/// <summary>
	/// Current timed step (a move, delay or sequence). RunInvate kills it to interrupt whatever the
	/// character is doing.
	/// </summary>
	protected Tween _tw = null;
	protected Tween _reflectTw = null;

	/// <summary>
	/// _isInvite marks a finished invitation and raises gold by half for some visitor types.
	/// _isReserveInvite is a pending invitation that RunMove and every OnRunMove step check before
	/// doing more.
	/// </summary>
	public bool _isInvite = false;
	public bool _isReserveInvite = false;

	/// <summary>
	/// One planned visit: display id, the room it is in, the fossil shown and the charge percent
	/// used for ranking and reward.
	/// </summary>
	protected class DispEntity
	{
		public int Id = 0;
		public int RoomId = 0;
		public int FossilId = 0;
		public int ChargePercent = 0;
		public static DispEntity Create(int id,
										int roomId,
										int fossilId,
										int chargePercent)
		{
			return new DispEntity() {
				Id = id,
				RoomId = roomId,
				FossilId = fossilId,
				ChargePercent = chargePercent
			};
		}
	}
	protected enum MoveType
	{
		VERTICAL,
		HORIZONTAL
	}

	/// <summary>
	/// Instantiates the person prefab under the parent and initialises it. The component is
	/// returned even when Init fails.
	/// </summary>
	public static GamePerson Create(PersonType type, int id, Transform parent)
	{
		GameObject go = GameObject.Instantiate(GameResource.Instance.PersonPrefab, parent);
		GamePerson ctl = go.GetComponent<GamePerson>();
		ctl.Init(type, id);
		return ctl;
	}

	/// <summary>
	/// Returns false for an Id of 0 or below, or when base setup fails. Otherwise it sets the draw
	/// offset: visitors get a random offset from GetRandom(0, 8) shifted down by 4 on each axis,
	/// the player (3, 0), the doctor (-3, 0) and other PLAYER ids none. It also hides the emote
	/// bubble.
	/// </summary>
	public override bool Init()
	{
		// ガイアが準備完了したら、プレイヤーのIDを固定にする
		if (Id <= 0)
		{
			return false;
		}

		if (!base.Init())
		{
			return false;
		}

		CanTap = false;
		PersonMaster.SetMaster(this);
		this.Sex = PersonMaster.GetSex(this.Type, this.Id);

		if (this.Type != PersonType.PLAYER)
		{
			_offsetPos = new Vector2(Utils.GetRandom(0, 8) - 4, Utils.GetRandom(0, 8) - 4);
		}
		else if (this.IsPlayer)
		{
			_offsetPos = new Vector2(3, 0);
		}
		else if (this.IsDoctor)
		{
			_offsetPos = new Vector2(-3, 0);
		}
		else
		{
			_offsetPos = new Vector2(0, 0);
		}

		this.IsBus = false;
		_emoteAnim.gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// Type and Id must be set first because Init reads them for the master data, sex and offset.
	/// </summary>
	public bool Init(PersonType type, int id)
	{
		this.Type = type;
		this.Id = id;
		return this.Init();
	}

	/// <summary>
	/// Copies the caller's pattern list through ToArray, so later changes to that list do not
	/// affect this character.
	/// </summary>
	public void SetMaster(RuntimeAnimatorController anim, float speedRate, List<PersonPattern> patternList, bool restEnable, bool lostEnable)
	{
		_animator.runtimeAnimatorController = anim;
		_speedRate = speedRate;
		_patternList.Clear();
		_patternList.AddRange(patternList.ToArray());
		this.RestEnable = restEnable;
		this.LostEnable = lostEnable;
	}

	/// <summary>
	/// Fires OnRemove and unregisters from the room's order list while JoinedRoom is still set,
	/// then runs the base removal.
	/// </summary>
	public override void Remove()
	{
		OnRemove(this);
		UnregisterOrderList();
		base.Remove();
	}

	public void ClearTw()
	{
		_tw.Clear(false);
		_tw = null;
	}

	public void InitFinding()
	{
	}

	/// <summary>
	/// Appends visits to _dispEtList. Released displays qualify as follows: the doctor takes only
	/// those whose Info.Type is UPDATE, and others take only fossils with OwnPercent above 0. The
	/// charge percent is looked up per fossil first, then per group, then from the FossilGroup.NONE
	/// entry, which must exist or the lookup throws.
	/// </summary>
	protected void UpdateDispDtList()
	{
		var mgr = DataManager.Instance;
		var dispList = mgr.Museum.Current.Display.List;
		Dictionary<FossilId, int> chargePerDic;
		Dictionary<FossilGroup, int> groupPerDic;
		PersonMaster.GetChargePercentDic(this, out chargePerDic, out groupPerDic);
		List<int> dispPerList = PersonMaster.GetDispPerList(this);
		var getChargePercent = new System.Func<FossilId, FossilGroup, int> ((fossilId, fossilGrp) =>
		{
			// 化石が優先
			if (chargePerDic.ContainsKey(fossilId))
			{
				return chargePerDic[fossilId];
			}
			// 次にグループ
			if (groupPerDic.ContainsKey(fossilGrp))
			{
				return groupPerDic[fossilGrp];
			}
			// 次に全体
			return groupPerDic[FossilGroup.NONE];
		});

		for (int i = 0; i < dispList.Count; ++i)
		{
			var data = dispList[i];
			if (!data.IsRelease)
			{
				continue;
			}

			// ドクセツ先生
			if (IsDoctor)
			{
				// 来客値アップ傾向
				if (data.Own != null && data.Own.Info.Type == InformationType.UPDATE)
				{
					_dispEtList.Add(DispEntity.Create(data.Id,
													  data.RoomId,
													  data.Own.Target.Id,
													  getChargePercent((FossilId)(data.Own.Target.Id), data.Own.Target.Group)));
				}
			}
			// その他一般来館者
			else
			{
				// 所持数が0の化石は含めない
				if (data.Own != null && 0 < data.Own.Target.OwnPercent.Value)
				{
					_dispEtList.Add(DispEntity.Create(data.Id,
													  data.RoomId,
													  data.Own.Target.Id,
													  getChargePercent((FossilId)(data.Own.Target.Id), data.Own.Target.Group)));
				}
			}
		}


		// ランダムにシャッフル
		_dispEtList.Shuffle();

		// 来客値が高い順にソート
		_dispEtList.Sort((a, b) => b.ChargePercent - a.ChargePercent);

		string text = string.Empty;
		bool isDisp = false;
		// Each rank i keeps its entry with probability dispPerList[i]%. The first failed roll drops
		// that entry and every lower-ranked one, and any ranks past dispPerList's length are cut
		// too.
		for (int i = 0; i < _dispEtList.Count; ++i)
		{
			if (dispPerList.Count <= i)
			{
				_dispEtList.RemoveRange(i, _dispEtList.Count - i);
				break; ;
			}

			var et = _dispEtList[i];
			var per = dispPerList[i];
			// Example: with a per of 50 the entry is kept when the roll is 50 or less. With
			// dispPerList [100, 50] and three entries, the third is always cut.
			if (per < Utils.GetRandom(1, 100))
			{
				_dispEtList.RemoveRange(i, _dispEtList.Count - i);
				break;
			}

			text += string.Format(", ({0}-{1}, {2})", et.Id, et.FossilId, et.ChargePercent);
		}

		// ランダムにシャッフル
		_dispEtList.Shuffle();
	}

	/// <summary>
	/// Display visits are skipped when isThrough is set. Once the entry walk completes, control
	/// passes to the pattern loop.
	/// </summary>
	public void RunStartToExit(EntranceType type, bool isThrough = false)
	{
		this.IsBus = type == EntranceType.BUS;
		if (!isThrough)
		{
			UpdateDispDtList();
		}
		InitFinding();
		RunEntry(type, () => { UpdatePattern(); });
	}

	/// <summary>
	/// Walks a passer-by straight across the room and removes it. NONE, RIGHT and LEFT entries can
	/// be tapped. A NONE entry picks a random side, and the goal is the opposite side; BUS leaves
	/// by the bus, and any other type leaves to SIDE. The completion callback hides, notifies and
	/// removes whether or not the move succeeded.
	/// </summary>
	public virtual void RunThrough(EntranceType type, Action onComplete = null)
	{
		var tileCtl = JoinedRoom.Tile;
		if (type == EntranceType.NONE ||
			type == EntranceType.RIGHT ||
			type == EntranceType.LEFT)
		{
			CanTap = true;
		}

		var compAct = new System.Action<bool>((isSuccess) =>
		{
			Hide(false);
			if (onComplete != null)
			{
				onComplete();
			}
			Remove();
		});

		var kindType = type;
		if (kindType == EntranceType.NONE)
		{
			kindType = Utils.GetRandomBool() ? EntranceType.RIGHT : EntranceType.LEFT;
		}

		EntranceType goalType;
		switch (kindType)
		{
			case EntranceType.RIGHT:
				goalType = EntranceType.LEFT;
				break;
			case EntranceType.LEFT:
				goalType = EntranceType.RIGHT;
				break;
			case EntranceType.BUS:
				// バスの場合はそのままシャットアウトで良い
				goalType = EntranceType.BUS;
				break;
			default:
				goalType = EntranceType.SIDE;
				break;
		}

		var startTile = GetEntranceTilePos(kindType);
		var middleTile = new Vector2Int(Utils.GetRandom(14, 17), startTile.y);
		var goalTile = GetEntranceTilePos(goalType);

		transform.localPosition = WorldToLocalPos(tileCtl.TileToWorldPos(startTile) + _offsetPos);
		_lastTilePos = startTile;
		// With a roll from 1 to 100, 80 or less goes straight to the goal. Otherwise the character
		// stops at a middle column, faces up for 1.5 s, then continues.
		if (Utils.GetRandom(1, 100) <= 80)
		{
			RunMove(goalTile, false, compAct);
		}
		else
		{
			RunMove(middleTile, false, (isSuccess) =>
			{
				UpdateDirection(PersonDirection.UP, PersonStatus.KEEP);
				_tw = DOVirtual.DelayedCall(1.5f, () =>
				{
					RunMove(goalTile, false, compAct);
				}).SetId(ID_TWEEN);
			});
		}
	}

	/// <summary>
	/// Overridable so subclasses can place entrances differently; this version asks the room's
	/// parent.
	/// </summary>
	protected virtual Vector2Int GetEntranceTilePos(EntranceType type)
	{
		return JoinedRoom.Parent.GetEntranceTypePos(type);
	}

	/// <summary>
	/// Handles an invitation in three states. If a step tween is playing, it is killed and the
	/// invitation runs now. If one is already reserved (the call coming back from RunMove or
	/// OnRunMove), it runs now. Otherwise it is reserved for the next move step. Killing the tween
	/// stops its completion callback, which ends the old move chain. The invitation itself jumps,
	/// shows a question emote and restarts the visit with a MANUAL entry from the current spot.
	/// </summary>
	public virtual void RunInvate()
	{
		CanTap = false;

		var compAct = new System.Action(() =>
		{
			_isReserveInvite = false;
			_isInvite = true;
			UpdateDirection(PersonDirection.UP, PersonStatus.KEEP);
			var pos = transform.localPosition;
			transform.DOLocalJump(pos, 6, 1, 0.4f).SetId(ID_TWEEN);
			AnimEmote(EmoteType.QUESTION, 1.5f, 0, () => 
			{
				RunStartToExit(EntranceType.MANUAL);
			});
			OSManager.Instance.RunFeedback(FeedbackType.Light);
			SoundManager.Instance.PlaySound(_invateSoundType);
		});

		if (_tw != null && _tw.IsPlaying())
		{
			_tw.Kill();
			_tw = null;
			compAct();
		}
		else if (_isReserveInvite)
		{
			compAct();
		}
		else
		{
			_isReserveInvite = true;
		}
	}

	/// <summary>
	/// Resumes the pattern loop from the next index.
	/// </summary>
	public void RunAuto()
	{
		_isManual = false;
		InitFinding();
		UpdatePattern();
	}

	public void RunManual()
	{
		_isManual = true;
		InitFinding();
	}

	protected void DebugFloorRoute()
	{
	}

	protected void DebugRoute()
	{
	}

	public void HideContent()
	{
		Hide();
	}

	/// <summary>
	/// UpdateDirection stops the animator while hidden, so the stored pose is replayed with isForce
	/// once the character is shown again.
	/// </summary>
	public void RestoreContent()
	{
		Show();
		UpdateDirection(_direction, _status, _isRun, true, 1);
	}

	/// <summary>
	/// Core loop. A reserved floor move comes first, and the reservation is cleared before the call
	/// so it runs once. At the end of the list the stand cell is released; the player restarts at
	/// index 0, and others exit. Unknown patterns are skipped by recursing.
	/// </summary>
	protected void UpdatePattern()
	{
		// 予約ルートを優先
		if (0 < _reserveMoveFloorId)
		{
			var id = _reserveMoveFloorId;
			_reserveMoveFloorId = -1;
			RunMoveFloor(id, false, (isSuccess) => 
			{
				UpdatePattern();
			});
			return;
		}

		_patternIdx++;
		if (_patternList.Count <= _patternIdx)
		{
			if (_lastStandEt != null && !this.IsBus)
			{
				_lastStandEt.IsPerson = false;
			}
			if (this.IsPlayer)
			{
				_patternIdx = -1;
				UpdatePattern();
			}
			else
			{
				RunExit(() => { });
			}
			return;
		}

		switch (_patternList[_patternIdx])
		{
			// 佇む
			case PersonPattern.KEEP:
				RunKeep(1, () => { UpdatePattern(); });
				break;
			// 迷う
			case PersonPattern.LOST:
				RunLost(2, () => { UpdatePattern(); });
				break;
			// 移動（陳列）
			case PersonPattern.WALK_DISPLAY:
				RunMoveDisplay(false, () => { UpdatePattern(); });
				break;
			// 移動（リレー）
			case PersonPattern.WALK_RELAY:
				RunMoveRelay(false, () => { UpdatePattern(); });
				break;
			// 移動（陳列）
			case PersonPattern.RUN_DISPLAY:
				RunMoveDisplay(true, () => { UpdatePattern(); });
				break;
			// 移動（リレー）
			case PersonPattern.RUN_RELAY:
				RunMoveRelay(true, () => { UpdatePattern(); });
				break;
			// ぶらつく
			case PersonPattern.STROLL:
				RunStroll(() => { UpdatePattern(); });
				break;
			default:
				UpdatePattern();
				break;
		}
	}

	/// <summary>
	/// Vertical up wins first, then horizontal, then down. A zero difference keeps the current
	/// facing. Example: a difference of (1, 1) gives UP, and (1, -1) gives RIGHT.
	/// </summary>
	protected PersonDirection GetDirection(Vector2Int startPos, Vector2Int endPos)
	{
		var diff = endPos - startPos;
		var direction = PersonDirection.DOWN;

		if (0 < diff.y)
		{
			direction = PersonDirection.UP;
		}
		else if (0 < diff.x)
		{
			direction = PersonDirection.RIGHT;
		}
		else if (diff.x < 0)
		{
			direction = PersonDirection.LEFT;
		}
		else if (diff.y < 0)
		{
			direction = PersonDirection.DOWN;
		}
		else
		{
			direction = _direction;
		}

		return direction;
	}

	/// <summary>
	/// Skips unchanged direction and status unless forced. When hidden, the animator is stopped but
	/// the state is still stored for RestoreContent. Running plays the animation 1.5 times faster.
	/// </summary>
	public void UpdateDirection(PersonDirection direction, 
								PersonStatus status = PersonStatus.KEEP, 
								bool isRun = false, 
								bool isForce = false, 
								int num = 1)
	{
		if (!isForce && _direction == direction && _status == status)
		{
			return;
		}

		if (!Visible)
		{
			// 違う場所にいても非表示だと反映不良があるため止める
			Mivera.Utils.Stop(_animator);
		}
		else
		{
			var speedRate = _speedRate * (isRun ? 1.5f : 1.0f);
			var animName = GetAnimName(direction, status, num);
			Mivera.Utils.Play(_animator, animName, speedRate);
		}

		_direction = direction;
		_status = status;
		_isRun = isRun;
	}

	/// <summary>
	/// Builds prefix, direction, status and a two-digit number. Example: the player (id 1) walking
	/// LEFT gives "Main01_LeftWalk01", and REST drops the direction, giving "Main01_Rest01". UP
	/// maps to Back, and DOWN or NONE to Front.
	/// </summary>
	protected string GetAnimName(PersonDirection direction, PersonStatus status, int num = 1)
	{
		var baseStr = string.Empty;
		var dirStr = string.Empty;
		var numStr = string.Format("{0:00}", num);

		switch (status)
		{
			case PersonStatus.WALK:
				baseStr = "Walk";
				break;
			case PersonStatus.REST:
				baseStr = "Rest";
				break;
			default:
				baseStr = "Stay";
				break;
		}

		switch (direction)
		{
			case PersonDirection.LEFT:
				dirStr = "Left";
				break;
			case PersonDirection.RIGHT:
				dirStr = "Right";
				break;
			case PersonDirection.UP:
				dirStr = "Back";
				break;
			default:
				dirStr = "Front";
				break;
		}

		if (status == PersonStatus.REST)
		{
			dirStr = string.Empty;
		}

		return string.Format("{0}{1}{2}{3}", GetAnimPrefix(), dirStr, baseStr, numStr);
	}

	/// <summary>
	/// Animals encode the AnimalType value and the id, visitors the PersonType value and the id,
	/// each id padded to two digits.
	/// </summary>
	protected string GetAnimPrefix()
	{
		if (Type == PersonType.PLAYER)
		{
			return string.Format("Main{0:00}_", _id);
		}
		else if (Type == PersonType.DOG)
		{
			return string.Format("Animal{0}_{1:00}_", (int)AnimalType.DOG, _id);
		}
		else if (Type == PersonType.CAT)
		{
			return string.Format("Animal{0}_{1:00}_", (int)AnimalType.CAT, _id);
		}

		return string.Format("Customer{0}_{1:00}_", (int)Type, _id);
	}

	/// <summary>
	/// PLAYER type only. The status becomes OTHER, so the next UpdateDirection call differs and
	/// replays a normal animation.
	/// </summary>
	public void RunExplain()
	{
		if(this.Type != PersonType.PLAYER)
		{
			return;
		}
		var animName = string.Format("{0}{1}{2}01", GetAnimPrefix(), "Front", "Explain");
		Mivera.Utils.Play(_animator, animName);
		_direction = PersonDirection.DOWN;
		_status = PersonStatus.OTHER;
	}

	public void RunWork()
	{
		if (this.Type != PersonType.PLAYER)
		{
			return;
		}
		var animName = string.Format("{0}{1}{2}01", GetAnimPrefix(), "Front", "Work");
		Mivera.Utils.Play(_animator, animName);
		_direction = PersonDirection.DOWN;
		_status = PersonStatus.OTHER;
	}

	/// <summary>
	/// A root room starts at the entrance, and other rooms at the parent's museum move tile. MANUAL
	/// starts from the current world position without teleporting, with a middle column of 15 or 16
	/// on the current row. BUS first steps two rows up and aligns the middle tile to that row.
	/// Every path except WAY ends at row 27 of the chosen column. OnVisit fires only if that last
	/// leg succeeded, but onComplete runs either way.
	/// </summary>
	protected void RunEntry(EntranceType type, Action onComplete)
	{
		var tileCtl = JoinedRoom.Tile;
		var startTile = JoinedRoom.Data.IsRoot ? GetEntranceTilePos(type) : JoinedRoom.Parent.GetMoveTilePos(JoinedRoom, MoveCellType.MUSEUM);
		var middleTile = new Vector2Int(Utils.GetRandom(13, 18), startTile.y);
		var middleTile2 = new Vector2Int(middleTile.x, 27);
		if (type == EntranceType.MANUAL)
		{
			_lastTilePos = tileCtl.WorldToTilePos(transform.position);
			middleTile = new Vector2Int(Utils.GetRandom(15, 16), _lastTilePos.y);
		}
		else
		{
			transform.localPosition = WorldToLocalPos(tileCtl.TileToWorldPos(startTile) + _offsetPos);
			_lastTilePos = startTile;
		}
		switch (type)
		{
			case EntranceType.BUS:
				var busTile = new Vector2Int(startTile.x, startTile.y + 2);
				middleTile.y = busTile.y;
				RunMove(busTile, false, (isSuccess0) =>
				{
					RunMove(middleTile, false, (isSuccess1) =>
					{
						RunMove(middleTile2, false, (isSuccess2) =>
						{
							if (isSuccess2 && OnVisit != null)
							{
								OnVisit(this);
							}
							onComplete();
						});
					});
				});
				break;
			case EntranceType.WAY:
				onComplete();
				break;
			default:
				RunMove(middleTile, false, (isSuccess1) =>
				{
					RunMove(middleTile2, false, (isSuccess2) =>
					{
						if (isSuccess2 && OnVisit != null)
						{
							OnVisit(this);
						}
						onComplete();
					});
				});
				break;
		}
	}

	/// <summary>
	/// Outside room 1 it first travels there by floor and then calls itself again; a failed floor
	/// trip completes without removal. In room 1 it walks to row 27, down to rows 8 to 10, then to
	/// the bus or default entrance, then hides and removes itself regardless of success. The final
	/// callback is invoked without a null check, so callers must pass one.
	/// </summary>
	public void RunExit(Action onComplete)
	{
		if (_lastStandEt != null && !this.IsBus)
		{
			_lastStandEt.IsPerson = false;
		}
		if (JoinedRoom != null && JoinedRoom.Id != 1)
		{
			RunMoveFloor(1, false, (isSuccess) =>
			{
				if (isSuccess)
				{
					RunExit(onComplete);
				}
				else if (onComplete != null)
				{
					onComplete();
				}
			});
			return;
		}

		var startTile = new Vector2Int(Utils.GetRandom(14, 17), 27);
		var middleTile = new Vector2Int(startTile.x, Utils.GetRandom(8, 10));
		var goalTile = GetEntranceTilePos(IsBus ? EntranceType.BUS : EntranceType.NONE);
		RunMove(startTile, false, (isSuccess1) => 
		{
			RunMove(middleTile, false, (isSuccess2) => 
			{
				RunMove(goalTile, false, (isSuccess3) =>
				{
					Hide();
					onComplete();
					Remove();
				});
			});
		});
	}

	/// <summary>
	/// The delay is stored in _tw so an invitation can cut it short.
	/// </summary>
	protected virtual void RunKeep(float duration, Action onComplete)
	{
		UpdateDirection(_direction, PersonStatus.KEEP);
		_tw = DOVirtual.DelayedCall(duration, () => 
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}).SetId(ID_TWEEN);
	}

	/// <summary>
	/// Turns left and right for dur seconds. Example: for 2.7, count is 2 and wait 0.7, which gives
	/// LEFT at 0.2 s, RIGHT at 0.7 s, then two 0.5 s LEFT/RIGHT pairs, 2.7 s in total. For 2.0 the
	/// wait is 0, so it faces RIGHT at once, then does two pairs.
	/// </summary>
	protected void RunLost(float dur, Action onComplete)
	{
		if (dur <= 0)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		var count = Mathf.FloorToInt(dur);
		var wait = dur - count;
		var seq = DOTween.Sequence().SetId(ID_TWEEN);
		if (0.5f < wait)
		{
			seq.Append(DOVirtual.DelayedCall(wait - 0.5f, () => { UpdateDirection(PersonDirection.LEFT, PersonStatus.KEEP); }));
			seq.Append(DOVirtual.DelayedCall(0.5f, () => { UpdateDirection(PersonDirection.RIGHT, PersonStatus.KEEP); }));
		}
		else
		{
			seq.Append(DOVirtual.DelayedCall(wait, () => { UpdateDirection(PersonDirection.RIGHT, PersonStatus.KEEP); }));
		}

		for (int i = 0; i < count; ++i)
		{
			seq.Append(DOVirtual.DelayedCall(0.5f, () => { UpdateDirection(PersonDirection.LEFT, PersonStatus.KEEP); }));
			seq.Append(DOVirtual.DelayedCall(0.5f, () => { UpdateDirection(PersonDirection.RIGHT, PersonStatus.KEEP); }));
		}

		seq.OnComplete(() =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});

		_tw = seq;
	}

	/// <summary>
	/// Only positive ids take effect, when UpdatePattern next runs.
	/// </summary>
	public void ReserveMoveFloor(int floorId)
	{
		_reserveMoveFloorId = floorId;
	}

	/// <summary>
	/// Completes with false when there is no room or when already on that floor. Rooms are found by
	/// scanning the floor grid for the first tile whose Tag equals the room id, so each id must tag
	/// a tile or Position throws. The floor pathfinder is built on first use and reused afterward.
	/// </summary>
	protected void RunMoveFloor(int floorId, bool isRun, Action<bool> onComplete)
	{
		if (JoinedRoom == null)
		{
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}

		if (JoinedRoom.Id == floorId)
		{
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}

		Func<int, GameTile> FindPos = (id) =>
		{
			var tiles = JoinedRoom.Parent.FloorTile.TileList;
			for (int x = 0; x < tiles.GetLength(0); ++x)
			{
				for (int y = 0; y < tiles.GetLength(1); ++y)
				{
					if (tiles[x, y].Tag == id)
					{
						return tiles[x, y];
					}
				}
			}
			return null;
		};

		var startTile = FindPos(JoinedRoom.Id).Position;
		var goalTile = FindPos(floorId).Position;

		if (_floorFinding == null)
		{
			_floorFinding = Pathfinding.Create().Init(JoinedRoom.Parent.FloorTile.TileList);
		}
		if (_floorFinding.StartFinding(startTile, goalTile))
		{
			DebugFloorRoute();
			_floorFindingIdx = 0;
			OnRunMoveFloor(isRun, onComplete);
		}
		else if(onComplete != null)
		{
			onComplete(false);
		}
	}
	/// <summary>
	/// The index starts at 0 and is incremented before use, so Route[0] is not processed; Start
	/// entries and tags of 0 or below are skipped. A floor with no switch position logs, hides and
	/// removes the character without calling onComplete. After walking to the switch, the character
	/// changes rooms, is placed on an entry tile, is shown or hidden by whether that room is
	/// current, moves to a relay cell and continues.
	/// </summary>
	protected void OnRunMoveFloor(bool isRun, Action<bool> onComplete)
	{
		Action runAct = () => { OnRunMoveFloor(isRun, onComplete); };

		_floorFindingIdx++;
		if (_floorFinding.Route.Count <= _floorFindingIdx)
		{
			if (onComplete != null)
			{
				onComplete(true);
			}
		}
		else 
		{
			var floorId = _floorFinding.Route[_floorFindingIdx].Tag;
			// スタートなら無視
			if(_floorFinding.Route[_floorFindingIdx].ContentCode == PathfindingContent.Start)
			{
				runAct();
				return;
			}
			// 遷移先が無い
			if(floorId <= 0)
			{
				runAct();
				return;
			}

			var switchPos = JoinedRoom.GetMoveFloorPos(floorId);
			if (switchPos.x < 0 || switchPos.y < 0)
			{
				Debug.LogError("GamePerson: ゴール未設定のため、削除しました。");
				Hide();
				Remove();
				return;
			}
			RunMove(switchPos, isRun, (isSuccess) =>
			{
				// 移動できた場合階層の変更ができる
				if (isSuccess)
				{
					var oldId = JoinedRoom.Id;
					var nextRoom = GameReference.Instance.Museum.GetRoom(floorId);
					JoinedRoom.UnjoinPerson(this);
					nextRoom.JoinPerson(this);

					List<Vector2Int> switchList;
					Vector2Int switchDirection;
					nextRoom.GetMoveFloorPosList(oldId, out switchList, out switchDirection);
					var currentPos = nextRoom.Tile.WorldToTilePos(this.transform.position);
					var nextPos = Vector2Int.zero;
					// 上下の可能性しか無いのでX軸なら
					if (switchDirection.Equals(Vector2Int.up) ||
						switchDirection.Equals(Vector2Int.down))
					{
						// ランダムに決める
						nextPos = switchList[Utils.GetRandom(0, switchList.Count - 1)];
					}
					else
					{
						// Y軸が同じものを選ぶ
						for (int i = 0; i < switchList.Count; ++i)
						{
							if (currentPos.y == switchList[i].y)
							{
								nextPos = switchList[i];
								break;
							}
						}
					}
					UpdateTilePos(nextPos);

					if (nextRoom.Parent.Current.Id == nextRoom.Id)
					{
						RestoreContent();
					}
					else
					{
						HideContent();
					}

					RunMoveRelay(isRun, () =>
					{
						runAct();
					});
				}
				// 移動できなかった場合終了
				else
				{
					if (onComplete != null)
					{
						onComplete(false);
					}
				}
			});
		}
	}

	/// <summary>
	/// Visits queued displays one at a time until the queue is empty. If the front entry is in
	/// another room, the character travels there first and retries that same entry. On arrival it
	/// reserves the stand cell (not for bus visitors), faces up and rolls an emote. OnDisplay fires
	/// right after the emote starts, not after it ends. compAct frees the cell and recurses.
	/// </summary>
	protected void RunMoveDisplay(bool isRun, Action onComplete)
	{
		Action compAct = () =>
		{
			if (_lastStandEt != null && !this.IsBus)
			{
				_lastStandEt.IsPerson = false;
			}

			if (_dispEtList.Count <= 0)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
			else
			{
				RunMoveDisplay(isRun, onComplete);
			}
		};

		// もう移動するとこはない
		if (_dispEtList.Count <= 0)
		{
			compAct();
			return;
		}

		// 先に移動施設
		var dispEt = _dispEtList[0];
		if (JoinedRoom != null && JoinedRoom.Id != dispEt.RoomId)
		{
			RunMoveFloor(dispEt.RoomId, isRun, (isSuccess) =>
			{
				if (isSuccess)
				{
					RunMoveDisplay(isRun, onComplete);
				}
				else if (onComplete != null)
				{
					onComplete();
				}
			});
			return;
		}

		_dispEtList.RemoveAt(0);
		var standEt = JoinedRoom.GetDisplayRelayEt(transform.position, dispEt.Id, this.IsBus);
		// 到達可能な陳列物が見つからなかったら移動終了
		if (standEt != null)
		{
			var goal = standEt.CellPosition;
			if (!this.IsBus)
			{
				standEt.IsPerson = true;
			}
			_lastStandEt = standEt;
			RunMove(goal, isRun, (isSuccess) =>
			{
				if (isSuccess)
				{
					UpdateDirection(PersonDirection.UP, PersonStatus.KEEP);
					var data = _lastStandEt.Display.Data;
					int per = 0;
					int chargeBase = 10;
					if (data != null && data.Own != null && data.Own.Target != null)
					{
						// Example: OwnPercent 60 plus charge percent 25 gives 85; a negative sum
						// is clamped to 0. With no data, chargeBase stays 10 and per stays 0.
						per = Mathf.Max(data.Own.Target.OwnPercent.Value + dispEt.ChargePercent, 0);
						chargeBase = data.Own.Target.ChargeBase;
					}
					RunEmote(chargeBase, per, compAct);
					if (OnDisplay != null)
					{
						OnDisplay(this, data);
					}
				}
				else
				{
					compAct();
				}
			});
		}
		else
		{
			compAct();
		}
	}

	/// <summary>
	/// The relay cell is picked from the tile the character stands on, and onComplete runs whether
	/// or not the move succeeded.
	/// </summary>
	protected void RunMoveRelay(bool isRun, Action onComplete)
	{
		var goal = JoinedRoom.GetRelayCellPos(_lastTilePos);
		RunMove(goal, isRun, (isSuccess) =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// Wanders on one axis: a random direction (1 left, 2 up, 3 down, anything else right) for 1 to
	/// 2 tiles, back 1 to 3 tiles, then forward 1 to 2 tiles again. After each leg there is a half
	/// chance to stop. Example: from (10, 5) going right 2, then back 3, then forward 1 ends at
	/// (10, 5).
	/// </summary>
	protected void RunStroll(Action onComplete)
	{
		Action compAct = () =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		};

		var startTile = _lastTilePos;
		var goalTile = startTile;

		Vector2Int direction = Vector2Int.zero;
		switch (Utils.GetRandom(0, 3))
		{
			case 1:
				direction = Vector2Int.left;
				break;
			case 2:
				direction = Vector2Int.up;
				break;
			case 3:
				direction = Vector2Int.down;
				break;
			default:
				direction = Vector2Int.right;
				break;
		}
		goalTile += direction * Utils.GetRandom(1, 2);
		RunMove(goalTile, false, (isSuccess1) =>
		{
			if (Utils.GetRandomBool())
			{
				compAct();
				return;
			}
			RunKeep(0.2f, () =>
			{
				goalTile = _lastTilePos + (direction * -Utils.GetRandom(1, 3));
				RunMove(goalTile, false, (isSuccess2) =>
				{
					if (Utils.GetRandomBool())
					{
						compAct();
						return;
					}
					RunKeep(0.2f, () =>
					{
						goalTile = _lastTilePos + (direction * Utils.GetRandom(1, 2));
						RunMove(goalTile, false, (isSuccess3) =>
						{
							compAct();
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// Seconds per tile: 0.5 divided by the speed rate, times two thirds when running. Example:
	/// rate 1 gives 0.5 s walking and about 0.33 s running; rate 2 walking gives 0.25 s.
	/// </summary>
	protected float GetSpeed(bool isRun)
	{
		var speed = (0.5f / _speedRate) * (isRun ? 0.6666667f : 1);
		return speed;
	}

	protected Vector3 WorldToLocalPos(Vector3 worldPos)
	{
		return transform.parent.InverseTransformPoint(worldPos);
	}

	/// <summary>
	/// Teleports by world position, unlike the tweens, which use local position.
	/// </summary>
	public void UpdateTilePos(Vector2Int tilePos)
	{
		var tileCtl = JoinedRoom.Tile;
		transform.position = tileCtl.TileToWorldPos(tilePos) + _offsetPos;
		_lastTilePos = tilePos;
	}

	/// <summary>
	/// _isMove, _lastMoveAct and _lastMoveDate are reset when a RunMove completes.
	/// </summary>
	protected Tween _moveTw = null;
	protected bool _isMove = false;
	protected Action<bool> _lastMoveAct = null;
	/// <summary>
	/// A pending invitation diverts here before pathfinding, and onComplete is dropped so the old
	/// chain ends. The pathfinder is rebuilt when the room's tile UpdateId changes. A failed search
	/// completes with false at once. On success, a coin flip either disables the rest or sets it at
	/// 60% of the route, e.g. step 6 of 10.
	/// </summary>
	public void RunMove(Vector2Int goalTile, bool isRun, Action<bool> onComplete)
	{
		_moveTw.Clear(false);
		if (_isReserveInvite)
		{
			RunInvate();
			return;
		}

		var setCompAct = new System.Action<bool>((isSuccess) =>
		{
			_isMove = false;
			_lastMoveDate = DateTime.MinValue;
			_lastMoveAct = null;
			if (onComplete != null)
			{
				onComplete(isSuccess);
			}
		});

		var tileCtl = JoinedRoom.Tile;
		var startTile = _lastTilePos;

		if (_finding == null)
		{
			_finding = Pathfinding.Create().Init(tileCtl.TileList);
			_tileUpdateId = tileCtl.UpdateId;
		}
		else if (_tileUpdateId != tileCtl.UpdateId)
		{
			_finding.Init(tileCtl.TileList);
			_tileUpdateId = tileCtl.UpdateId;
		}

		if (_finding.StartFinding(startTile, goalTile))
		{
			_restIdx = Utils.GetRandomBool() ?
					   -1 :
					   Mathf.FloorToInt(_finding.Route.Count * 0.6f);
			_lastTilePos = goalTile;
			_findingIdx = 0;
			DebugRoute();
			OnRunMove(isRun, setCompAct);
		}
		else
		{
			setCompAct(false);
		}
	}

	/// <summary>
	/// Prefers a 1 s rest, then a 2 s lost pause, and resumes OnRunMove afterward. It returns false
	/// when neither is enabled, so walking goes on.
	/// </summary>
	protected virtual bool RunRestOrLost(bool isRun, Action<bool> onComplete)
	{
		Action runAct = () => { OnRunMove(isRun, onComplete); };
		bool isAction = false;
		if (RestEnable)
		{
			RunKeep(1.0f, runAct);
			isAction = true;
		}
		else if (LostEnable)
		{
			RunLost(2.0f, runAct);
			isAction = true;
		}

		return isAction;
	}

	/// <summary>
	/// Advances one route step per call, checking first for a pending invitation. The rest fires
	/// when the cursor reaches _restIdx, and _restIdx is cleared so the resumed step does not rest
	/// again. Each tile is a linear local tween to tile plus offset, and facing comes from the
	/// current tile, found with the offset removed.
	/// </summary>
	protected void OnRunMove(bool isRun, Action<bool> onComplete)
	{
		if (_isReserveInvite)
		{
			RunInvate();
			return;
		}

		var tileCtl = JoinedRoom.Tile;
		Action runAct = () => { OnRunMove(isRun, onComplete); };

		// 休憩有り
		if (!_isManual && -1 < _restIdx && _restIdx <= _findingIdx)
		{
			var done = RunRestOrLost(isRun, onComplete);
			if (done)
			{
				_restIdx = -1;
				return;
			}
		}

		_findingIdx++;
		if (_finding.Route.Count <= _findingIdx)
		{
			if (onComplete != null)
			{
				onComplete(true);
			}
		}
		else
		{
			// 設定しなければならないのはゴールかリレーエンティティの位置のみ
			if (_finding.Route[_findingIdx].ContentCode == PathfindingContent.Start)
			{
				runAct();
				return;
			}

			var goalTile = new Vector2Int(_finding.Route[_findingIdx].x, _finding.Route[_findingIdx].y);
			Vector2 goalPos = WorldToLocalPos(tileCtl.TileToWorldPos(goalTile) + _offsetPos);
			var speed = GetSpeed(isRun);

			_tw = transform.DOLocalMove(goalPos, speed).SetEase(Ease.Linear).OnComplete(()  =>
			{
				runAct();
			}).SetId(ID_TWEEN);

			var startTile = JoinedRoom.Tile.WorldToTilePos(this.transform.position - (Vector3)_offsetPos);
			var dir = GetDirection(startTile, goalTile);
			UpdateDirection(dir, PersonStatus.WALK, isRun);
		}
	}

	/// <summary>
	/// Thresholds: 180 and up SURPRISE, 150 EXCITE, 100 GOOD, 80 SMILE, 50 NORMAL. From 1 to 49 it
	/// picks QUESTION, REGRET or CRY at random, and 0 or below gives NONE.
	/// </summary>
	protected EmoteType GetEmoteType(int percent)
	{
		if (180 <= percent)
		{
			return EmoteType.SURPRISE;
		}
		else if (150 <= percent)
		{
			return EmoteType.EXCITE;
		}
		else if (100 <= percent)
		{
			return EmoteType.GOOD;
		}
		else if (80 <= percent)
		{
			return EmoteType.SMILE;
		}
		else if (50 <= percent)
		{
			return EmoteType.NORMAL;
		}
		else if (1 <= percent)
		{
			// 悲しみと戸惑いと困惑
			switch (Utils.GetRandom(1, 3))
			{
				case 2:
					return EmoteType.REGRET;
				case 3:
					return EmoteType.CRY;
				default:
					return EmoteType.QUESTION;
			}
		}

		return EmoteType.NONE;
	}

	/// <summary>
	/// Adds a random multiple of 10 from GetRandom(0, 2). NONE completes with no gold. Otherwise
	/// the payout after the emote is ceil(base × percent / 100), at least 1. Example: base 10 at 95
	/// + 10 = 105 gives 11, or 16 with the invite bonus. After a 0.2 s delay it completes.
	/// </summary>
	public void RunEmote(int chargeBase, int chargePer, Action onComplete)
	{
		chargePer += Utils.GetRandom(0, 2) * 10;
		var emo = GetEmoteType(chargePer);
		if (emo == EmoteType.NONE)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		AnimEmote(emo, 1.5f, 1, () =>
		{
			var disp = _lastStandEt.Display;

			var posV2 = (Vector2)transform.localPosition;
			// さすがにベースチャージの景品でマイナスはない
			int charge = Mathf.Max(Mathf.CeilToInt(chargeBase * chargePer * 0.01f), 1);
			var goldCount = 1;
			var isPosInvite = true;
			// The doctor pays only at displays marked UPDATE and resets the mark to NONE, so each
			// update pays once.
			if (IsDoctor)
			{
				if (disp != null)
				{
					if (disp.Data.Own == null ||
						disp.Data.Own.Info.Type != InformationType.UPDATE)
					{
						isPosInvite = false;
					}
				}
				else
				{
					isPosInvite = false;
				}

				if (isPosInvite)
				{
					disp.Data.Own.Info.Type = InformationType.NONE;
				}
			}
			if (isPosInvite)
			{
				int totalGold = 0;
				for (int i = 0; i < goldCount; ++i)
				{
					// The last piece takes the remainder. With goldCount 3 and charge 10 the
					// pieces would be 3, 3 and 4; with goldCount 1 the single piece is the whole
					// charge.
					int gold = goldCount - 1 <= i ? charge - totalGold : Mathf.FloorToInt(charge / (float)goldCount);
					totalGold += gold;
					var isPlay = GameDialog.BackBtnList.Count <= 0;
					var moneyType = MoneyType.MONEY;
					if (IsDoctor ||
						IsAnimal)
					{
						moneyType = MoneyType.MONEY_BAG;
					}

					if (GetIsInviteReward())
					{
						gold = Mathf.FloorToInt(gold * 1.5f);
					}
					var money = JoinedRoom.CreateGold(gold,
													  moneyType,
													  posV2 + SC.Vec2Y(12),
													  isPlay,
													  0);
					if(IsAnimal)
					{
						var moneyBag = money as GameMoneyBag;
						switch (Type)
						{
							case PersonType.DOG:
								moneyBag.UpdateLabel(MoneyBagLabel.DOG);
								break;
							case PersonType.CAT:
								moneyBag.UpdateLabel(MoneyBagLabel.CAT);
								break;
						}
					}
					if (disp != null)
					{
						disp.JoinGold(money);
					}

					// Only money whose Type comes back as COIN adds to Cpm, and never for bus
					// visitors.
					if (money.Type == MoneyType.COIN &&
						!IsBus)
					{
						DataManager.Instance.Game.Cpm.Add(money.Gold);
					}
				}
			}

			_tw = DOVirtual.DelayedCall(0.2f, () => 
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}).SetId(ID_TWEEN);
		});
	}

	/// <summary>
	/// True only after an invitation, and only for ADULT, CHILD and OLD.
	/// </summary>
	public bool GetIsInviteReward()
	{
		if (!_isInvite)
		{
			return false;
		}
		switch (this.Type)
		{
			case PersonType.ADULT:
			case PersonType.CHILD:
			case PersonType.OLD:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Waits through RunKeep, so the delay sits in _tw and sets KEEP status. It then shows the
	/// bubble above the room's base order, offset by twice the instance id modulo 500; for example,
	/// -1234 gives 234 and an offset of 468. Unlisted types hide the bubble and complete at once.
	/// The bubble is hidden again after dur.
	/// </summary>
	public void AnimEmote(EmoteType type, float dur = 1.5f, float delay = 0f, Action onComplete = null)
	{
		RunKeep(delay, () =>
		{
			_emoteAnim.gameObject.SetActive(true);

			if (JoinedRoom != null)
			{
				_emoteSorting.AddOrder(JoinedRoom.BaseOrder + Mathf.Abs(InstanceId) % 500 * 2);
			}

			var animName = string.Empty;
			switch (type)
			{
				case EmoteType.CRY:
					animName = "Emote_Cry";
					break;
				case EmoteType.REGRET:
					animName = "Emote_Regret";
					break;
				case EmoteType.QUESTION:
					animName = "Emote_Question";
					break;
				case EmoteType.QUESTION_REVERSE:
					animName = "Emote_Question_Reverse";
					break;
				case EmoteType.NORMAL:
					animName = "Emote_Normal";
					break;
				case EmoteType.SMILE:
					animName = "Emote_Smile";
					break;
				case EmoteType.GOOD:
					animName = "Emote_Good";
					break;
				case EmoteType.EXCITE:
					animName = "Emote_Excite";
					break;
				case EmoteType.SURPRISE:
					animName = "Emote_Surprise";
					break;
				default:
					_emoteAnim.gameObject.SetActive(false);
					if (onComplete != null)
					{
						onComplete();
					}
					return;
			}
			Mivera.Utils.Play(_emoteAnim, animName);
			RunKeep(dur, () =>
			{
				_emoteAnim.gameObject.SetActive(false);
				if (onComplete != null)
				{
					onComplete();
				}
			});
		});
	}

	/// <summary>
	/// Each helper below plays a front-facing one-shot animation built from the character prefix.
	/// </summary>
	public void AnimSuccess()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontSuccess01");
		Mivera.Utils.Play(_animator, animName);
	}
	public void AnimFailure()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontFailure01");
		Mivera.Utils.Play(_animator, animName);
	}
	/// <summary>
	/// The Regret bubble appears 0.5 s later and is not hidden here.
	/// </summary>
	public void AnimDiscontent()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontDiscontent01");
		Mivera.Utils.Play(_animator, animName);
		DOVirtual.DelayedCall(0.5f, () => 
		{
			_emoteAnim.gameObject.SetActive(true);
			Mivera.Utils.Play(_emoteAnim, "Emote_Regret");
		});
	}
	/// <summary>
	/// The ending sound plays 1.36 s after the animation starts.
	/// </summary>
	public void AnimThrow()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontThrow01");
		Mivera.Utils.Play(_animator, animName);
		DOVirtual.DelayedCall(1.36f, () =>
		{
			SoundManager.Instance.PlaySound(SoundType.EndingTheEnd);
		});
	}
	public void AnimPanic()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontPanic01");
		Mivera.Utils.Play(_animator, animName);
	}
	public void AnimSpeech()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontSpeech01");
		Mivera.Utils.Play(_animator, animName, 2);
	}
	/// <summary>
	/// NONE picks a side at random. RIGHT uses variant 02, and every other pattern uses 01.
	/// </summary>
	public void AnimDig(PersonDigPattern ptn)
	{
		if(ptn == PersonDigPattern.NONE)
		{
			ptn = Utils.GetRandomBool() ? PersonDigPattern.LEFT : PersonDigPattern.RIGHT;
		}
		var lrStr = string.Empty;
		switch (ptn)
		{
			case PersonDigPattern.RIGHT:
				lrStr = "02";
				break;
			default:
				lrStr = "01";
				break;
		}
		var animName = string.Format("{0}{1}{2}", GetAnimPrefix(), "FrontDig", lrStr);
		Mivera.Utils.Play(_animator, animName);
	}
	public void AnimMap()
	{
		var animName = string.Format("{0}{1}", GetAnimPrefix(), "FrontMap01");
		Mivera.Utils.Play(_animator, animName);
	}

	/// <summary>
	/// The sort key is the world y rounded to an int. InstanceId also spreads the emote sorting
	/// order.
	/// </summary>
	public int OrderValue { get { return Mathf.RoundToInt(transform.position.y); } }
	public int InstanceId { get { return this.gameObject.GetInstanceID(); } }
	private bool _orderEnable = true;
	public bool OrderEnable { get { return _orderEnable; } set { _orderEnable = value; } }

	/// <summary>
	/// Adds the room's base order to the sorting control, sets the renderer order and returns the
	/// next free order value.
	/// </summary>
	public virtual int SetOrder(int order)
	{
		if (JoinedRoom != null)
		{
			Sorting.AddOrder(JoinedRoom.BaseOrder);
		}
		_personRdr.Renderer.sortingOrder = order;
		return order + 1;
	}

	/// <summary>
	/// Both do nothing when the character has no room.
	/// </summary>
	public void RegisterOrderList()
	{
		if(JoinedRoom != null)
		{
			JoinedRoom.ObjectOrder.Register(this);
		}
	}

	public void UnregisterOrderList()
	{
		if (JoinedRoom != null)
		{
			JoinedRoom.ObjectOrder.Unregister(this);
		}
	}

	public void PlaySoundDrill()
	{
		SoundManager.Instance.PlaySound(SoundType.StandDrill);
	}

	public void PlaySoundHammer()
	{
		SoundManager.Instance.PlaySound(SoundType.StandHammer);
	}
}
