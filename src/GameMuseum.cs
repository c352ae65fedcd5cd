/*
 * Runs a museum scene that holds the rooms in _floorList, the player, a single doctor, the bus,
 * the door animator and the tile grid. Init subscribes to static events, builds the tiles, places
 * the player and starts looping DOTween calls tagged with GamePerson.ID_TWEEN. Those calls spend
 * the visitor counters that Update and AddPerson fill, and they add animals on a timer. MoveRoom
 * and the position methods scroll this transform between rooms, and the move type and lock keep
 * automatic scrolling from fighting running tweens. GetCloseReward works out the earnings for a
 * span of seconds, and UpdateCloseReward applies them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mivera;
using DG.Tweening;

/// <summary>
/// Unity runs this component's callbacks after those with a lower execution order value.
/// </summary>
[DefaultExecutionOrder(2)]
public class GameMuseum : ObjectBase
{
	//-----------------------------------------------
	/** フロア */
	protected int _floorIdx = 0;
	/** フロアリスト */
	[SerializeField]
	protected List<GameMuseumRoom> _floorList = new List<GameMuseumRoom>();
	/// <summary>
	/// Index 0 is used as Root, and GetFloorRoot treats index 3 as the root of floor 1, so the
	/// order of the serialized list matters.
	/// </summary>
	public List<GameMuseumRoom> FloorList { get { return _floorList; } }
	/** 移動モード */
	private MuseumMoveType _moveType = MuseumMoveType.AUTO;
	/// <summary>
	/// Only UpdateMoveType changes this. UpdatePosition(Vector2) does nothing in AUTO, and
	/// UpdateCenterPosition does nothing in RUNNING unless it is forced.
	/// </summary>
	public MuseumMoveType MoveType { get { return _moveType; } }
	/** 移動モードロック */
	protected MuseumMoveLock _moveLock = MuseumMoveLock.NONE;
	/** 現在のフロア */
	public GameMuseumRoom Current { get { return _floorList[_floorIdx]; } }
	/** ルート */
	public GameMuseumRoom Root { get { return _floorList[0]; } }

	/** プレイヤー */
	[SerializeField]
	protected GamePerson _player;
	public GamePerson Player { get { return _player; } }
	/** 博士 */
	public GamePerson Doctor { get; protected set; } = null;

	/** バス */
	[SerializeField]
	protected GameBus _bus;
	[Space(10)]
	//ドア
	[SerializeField]
	protected Animator _doorAnim;
	//タイル情報
	[SerializeField]
	protected GameTileControl _floorTile;
	public GameTileControl FloorTile { get { return _floorTile; } }

	//1F移動演出
	[Space(10)]
	[SerializeField]
	protected Transform _f1Tf;
	//2F移動演出
	[SerializeField]
	protected Transform _f2Tf;

	/** 来客入り口リスト - 右 */
	protected List<Vector2Int> _entranceRightPosList = new List<Vector2Int>();
	/** 来客入り口リスト - 左 */
	protected List<Vector2Int> _entranceLeftPosList = new List<Vector2Int>();
	/** 来客入り口リスト - バス */
	protected List<Vector2Int> _entranceBusPosList = new List<Vector2Int>();

	/** 最後に来た来客時間 */
	protected DateTime _lastPersonDate = new DateTime();
	/** 来客出現数 */
	protected int _personCnt = 0;
	/** バス来客数 */
	protected int _personBusCnt = 0;
	/** バス来客数(終了まで) */
	protected int _personBusCntEnd = 0;

	//来客エンティティ
	protected int _personIdx = -1;
	/// <summary>
	/// Init fills this with 28 entries (14 adult, 8 child, 6 old). GetPersonEt walks it with
	/// _personIdx and reshuffles it each time the index wraps.
	/// </summary>
	protected List<PersonEntity> _personEtList = new List<PersonEntity>();
	/// <summary>
	/// Pairs a visitor type with the appearance id that is passed to GamePerson.Create.
	/// </summary>
	protected class PersonEntity
	{
		public PersonType Type = PersonType.ADULT;
		public int Id = 1;
		public PersonEntity(PersonType type, int id)
		{
			Type = type;
			Id = id;
		}
	}

	/** 共通移動直列処理リスト */
	protected List<Tween> _moveTwList = new List<Tween>();
	//移動セルタイプ
	protected int _moveCellTypeIdx = -1;
	/// <summary>
	/// A deck of destination kinds for GetMoveTilePos(). Each kind appears twice and the deck is
	/// reshuffled when it wraps, so every six draws give each kind exactly twice.
	/// </summary>
	protected List<MoveCellType> _moveCellTypeList = new List<MoveCellType>
	{
		MoveCellType.ENTRANCE,
		MoveCellType.MUSEUM,
		MoveCellType.ROAD,
		MoveCellType.ENTRANCE,
		MoveCellType.MUSEUM,
		MoveCellType.ROAD,
	};

	/** バスの存在有無 */
	public bool IsBus { get { return _isBus; } }

	/** バス移動中 */
	protected bool _isBus = false;
	/** 動物出現数 */
	protected int _animalCnt = 0;

	/** フロア移動中 */
	protected bool _isRunningFloor = false;

	/// <summary>
	/// Returns false only when base.Init fails, and in that case none of the setup below runs.
	/// </summary>
	public override bool Init()
	{
		if (!base.Init())
		{
			return false;
		}

		var mgr = DataManager.Instance;

		// A tutorial id of zero or below marks a first run: the player starts beside the bus
		// entrance and the tutorial begins. Otherwise a running museum is restored with visitors
		// already placed.
		bool isFirst = mgr.Game.TutorialId.Value <= 0;

		//-----------------------------------------------
		//ルート
		var root = Root;

		//マスター情報設定
		InitMaster();

		//Play用設定
		GamePerson.OnVisit += OnPersonVisit;
		// These handlers are removed in OnDestroy. A static event keeps a reference to this
		// instance until its handlers are removed.
		GamePerson.OnDisplay += OnPersonDisplay;

		//ダイアログ
		GameDialog.OnShowComplete += OnDialogShowComplete;
		// The dialog thresholds in the two handlers work as a pair: hide when two or more dialogs
		// are open, show again when one or none is open.
		GameDialog.OnHideComplete += OnDialogHideComplete;

		//タイル情報
		SetTilePart();

		//フロア類
		for (int i = 0; i < _floorList.Count; i++)
		{
			// Each room receives this museum so it can call back into it.
			_floorList[i].Init(this);
		}

		//プレイヤー参加
		var player = _player;
		root.JoinPerson(player);
		//NPC
		if (isFirst)
		{
			// Depends on InitMaster having run. The second bus cell is (16, 6), so the player
			// starts at (16, 5).
			player.UpdateTilePos(_entranceBusPosList[1] + new Vector2Int(0, -1));
			player.RunManual();
		}
		else
		{
			// Places the player on a relay cell of a released display in the root room.
			player.UpdateTilePos(GetMoveTilePos(Root, MoveCellType.MUSEUM));
			player.RunAuto();
		}

		//来客
		for (int i = 1; i <= 14; i++)
		{
			_personEtList.Add(new PersonEntity(PersonType.ADULT, i));
		}
		for (int i = 1; i <= 8; i++)
		{
			_personEtList.Add(new PersonEntity(PersonType.CHILD, i));
		}
		for (int i = 1; i <= 6; i++)
		{
			_personEtList.Add(new PersonEntity(PersonType.OLD, i));
		}

		_personEtList.Shuffle();

		//来客の自動起動
		DOVirtual.DelayedCall(0.1f, () =>
		{
			// The call repeats every 0.1 s because of SetLoops(-1). The tutorial id is read again
			// on each tick, so spawning starts once the id becomes positive.
			if (mgr.Game.TutorialId.Value <= 0)
			{
				return;
			}

			// Spawns at most one visitor per tick, and the bus queue drains first. With bus 2 and
			// side 1 queued, the ticks spawn bus, bus, side over 0.3 s.
			if (0 < _personBusCnt)
			{
				CreatePerson(EntranceType.BUS, false);
				_personBusCnt--;
			}
			else if (0 < _personCnt)
			{
				CreatePerson(EntranceType.SIDE, false);
				_personCnt--;
			}
		}).SetLoops(-1).SetId(GamePerson.ID_TWEEN);

		//来客の生成(1)
		try
		{
			// Every 6 s, a visitor who passes through (isThrough true) appears from a side
			// entrance. This does not touch the counters.
			DOVirtual.DelayedCall(6f, () =>
			{
				if (mgr.Game.TutorialId.Value <= 0)
				{
					return;
				}

				CreatePerson(EntranceType.SIDE, true);
			}).SetLoops(-1).SetId(GamePerson.ID_TWEEN);
			//動物配置(1)
			DOVirtual.DelayedCall(300f, () =>
			{
				if (mgr.Game.TutorialId.Value <= 0)
				{
					return;
				}

				// Runs every 300 s. Calls 1 to 5 make a dog, and the sixth resets the counter and
				// makes a cat, so one cat appears per six calls.
				_animalCnt++;
				if (_animalCnt % 6 == 0)
				{
					_animalCnt = 0;
					// Result index 0 lets CreateAnimal choose a random id. Any other result asks
					// for cat id 3.
					if (Utils.GetRandomIdx(new[] { 80, 20 }) == 0)
					{
						CreateAnimal(PersonType.CAT);
					}
					else
					{
						CreateAnimal(PersonType.CAT, 3);
					}
				}
				else
				{
					CreateAnimal(PersonType.DOG);
				}
			}).SetLoops(-1).SetId(GamePerson.ID_TWEEN);
		}
		catch (Exception err)
		{
			Debug.LogFormat("Exception: {0}", err.ToString());
		}

		//リスナー系
		if (isFirst)
		{
			//ドア
			Mivera.Utils.Play(_doorAnim, "EntranceDoor", 1f);

			// On a first run, the looping spawners stay idle until the tutorial moves the id above
			// zero.
			GameReference.Instance.Tutorial.RunTutorial();
		}
		else
		{
			//来客の生成(2)
			try
			{
				//ドア
				Mivera.Utils.Play(_doorAnim, "EntranceDoorKeep", 1f);

				//始めの人数割り出し
				int personNum = 0;
				// The starting crowd is half the per-minute rate with its percent bonus, rounded
				// down. With Value 20 and Percent 50: 20*150*0.01*0.5 = 15, and wayNum =
				// floor(15*0.2) = 3.
				personNum = Mathf.FloorToInt(mgr.Museum.Current.VisitorNum.Value * (100 + mgr.Museum.Current.VisitorNum.Percent) * 0.01f * 0.5f);
				int wayNum = Mathf.FloorToInt(personNum * 0.2f);

				for (int floor=0; floor<FloorList.Count; floor++)
				{
					// A locked room is skipped, but personNum and wayNum keep whatever values they
					// already hold.
					if (FloorList[floor].Data.IsRelease == false)
					{
						continue;
					}
					//1Fより先は人数固定
					if (1 <= floor)
					{
						// The test uses the list index, not the room's Floor value. From index 1
						// on, each released room gets 4 visitors, and 1 of them comes from a WAY
						// entrance.
						personNum = 4;
						wayNum = 1;
					}
					for (int i=0; i< wayNum; i++)
					{
						// CreatePerson without a room places these in Root, whatever room the loop
						// is on.
						CreatePerson(EntranceType.WAY, false);
					}
					for (int i=0; i<personNum - wayNum; i++)
					{
						// These join the looped room itself. They run through if that room's data
						// is root, and otherwise run start-to-exit in through mode.
						CreatePersonByWay(FloorList[floor], true);
					}
				}
			} catch (Exception err)
			{
				Debug.LogFormat("Exception: {0}", err.ToString());
			}

			DOVirtual.DelayedCall(0.4f, () =>
			{
				// The UI is revealed 0.4 s later, after the visitors and the room view are in
				// place.
				GameReference.Instance.UI.FadeoutCover(1f);
				GameReference.Instance.UI.ShowHeader(true);
				GameReference.Instance.UI.ShowTab2(true);
				GameReference.Instance.UI.ShowShare(true);

				GameReference.Instance.Tutorial.ShowTutorial(TutorialCategoryTrigger.OPEN);
			});

			// Current is passed to itself, so the floor does not change: only centering runs, with
			// no animation.
			MoveRoom(Current, false);

			//終了時間チェック
			UpdateRewardClose();

			//BGM再生
			SoundManager.Instance.PlayBgm(BgmType.Game);
		}


		//ポーズ時間のポーズ
		DOVirtual.DelayedCall(1f, () =>
		{
			// Checked every second. The Visible test stops the dialog from being shown again while
			// it is already open.
			if (mgr.Game.IsPauseTime() && !GameReference.Instance.PauseDialog.Visible)
			{
				GameReference.Instance.PauseDialog.Show(true);
			}
		}).SetLoops(-1).SetId(GamePerson.ID_TWEEN);

		return true;
	}

	/** マスター初期化 */
	protected void InitMaster()
	{
		//入り口関係
		_entranceLeftPosList.Add(new Vector2Int(0, 8));
		// The side entrances are rows 8 to 10 on column 0 (left) and column 31 (right). The bus
		// entrance is two cells on row 6, and Init reads its second cell.
		_entranceLeftPosList.Add(new Vector2Int(0, 9));
		_entranceLeftPosList.Add(new Vector2Int(0, 10));
		_entranceRightPosList.Add(new Vector2Int(31, 8));
		_entranceRightPosList.Add(new Vector2Int(31, 9));
		_entranceRightPosList.Add(new Vector2Int(31, 10));
		_entranceBusPosList.Add(new Vector2Int(15, 6));
		_entranceBusPosList.Add(new Vector2Int(16, 6));
	}

	protected void OnDestroy()
	{
		// These mirror the four subscriptions in Init.
		GamePerson.OnVisit -= OnPersonVisit;
		GamePerson.OnDisplay -= OnPersonDisplay;


		GameDialog.OnShowComplete -= OnDialogShowComplete;
		GameDialog.OnHideComplete -= OnDialogHideComplete;
	}

	/** 停止 */
	public void Pause()
	{
		// Pauses the rooms, the bus and every tween tagged with the three ids, which includes the
		// spawn loops started in Init.
		for (int i = 0; i < _floorList.Count; i++)
		{
			_floorList[i].Pause();
		}

		_bus.Pause();

		DOTween.Pause(GameMoney.ID_TWEEN);
		DOTween.Pause(GameCleaner.ID_TWEEN);
		DOTween.Pause(GamePerson.ID_TWEEN);

		// Unity stops calling Update. _lastPersonDate is not moved, so on Resume the time spent
		// paused counts toward the next arrival. _personCnt still rises by at most 1.
		enabled = false;
	}

	/** 再開 */
	public void Resume()
	{
		for (int i = 0; i < _floorList.Count; i++)
		{
			_floorList[i].Resume();
		}

		_bus.Resume();

		DOTween.Play(GameMoney.ID_TWEEN);
		DOTween.Play(GameCleaner.ID_TWEEN);
		DOTween.Play(GamePerson.ID_TWEEN);

		enabled = true;
	}

	/** 移動更新を実行可能かどうか */
	public bool CanUpdateMoveType(MuseumMoveLock lck = MuseumMoveLock.NONE)
	{
		// Allowed when nothing holds the lock or the caller passes the same lock. After
		// RunFadeinBus sets BUS, a call with the default NONE is refused until one passes BUS.
		if (_moveLock == lck || _moveLock == MuseumMoveLock.NONE)
		{
			return true;
		}
		return false;
	}

	/** 移動モードを更新 */
	public bool UpdateMoveType(MuseumMoveType type, MuseumMoveLock lck = MuseumMoveLock.NONE)
	{
		if (CanUpdateMoveType(lck))
		{
			_moveType = type;
			// Setting AUTO clears the lock. Any other type stores the caller's lock, and a type
			// set with NONE can be changed by anyone.
			if (_moveType == MuseumMoveType.AUTO)
			{
				_moveLock = MuseumMoveLock.NONE;
			}
			else
			{
				_moveLock = lck;
			}
			return true;
		}

		return false;
	}

	protected virtual void Update()
	{
		var mgr = DataManager.Instance;

		//来客カウント
		double personPer = (mgr.Museum.Current.VisitorNum.Value * (100 + mgr.Museum.Current.VisitorNum.Percent) * 0.01f);
		double cooltimeSec = 60f / personPer;
		DateTime nowDt = DateTime.UtcNow;
		DateTime lastDt = _lastPersonDate;
		var ts = nowDt.Subtract(lastDt);
		// Only one timed arrival is queued at a time; the 0.1 s loop spends it. _lastPersonDate
		// starts at the DateTime default, so the first frame counts as due.
		if (cooltimeSec <= ts.TotalSeconds && _personCnt <= 0)
		{
			_personCnt++;

			_lastPersonDate = nowDt;
		}
	}

	/** タイル */
	public void SetTilePart()
	{
		// Builds the grid before any tile is read, then applies the flat settings array one row at
		// a time.
		_floorTile.Init();

		int lx = _floorTile.Length.x;
		int[] settings = MuseumMaster.GetFloorTileSettingArr();
		// settings.Length / lx is integer division. With lx 32 and 320 entries, centerY = 9, so
		// index 0 maps to (0, 9) and index 32 maps to (0, 8): the first row of the array is the
		// top row.
		int centerY = Mathf.FloorToInt(settings.Length / lx) - 1;

		for (int i = 0; i < settings.Length; i++)
		{
			int x = i % lx;
			int y = centerY - Mathf.FloorToInt(i / lx);
			int type = settings[i];
			GameTile ctl = FloorTile.GetTile(x, y);
			// A positive value becomes the tile tag. -1 marks a wall with tag 0, and any other
			// value just sets tag 0.
			if (0 < type)
			{
				ctl.Tag = type;
			}
			else if (type == -1) {
				ctl.Tag = 0;
				ctl.IsWall = true;
			}
			else
			{
				ctl.Tag = 0;
			}
		}
	}

	/** フロアのルートを取得 */
	public GameMuseumRoom GetFloorRoot(int floorId)
	{
		// Only floor ids 0 and 1 are mapped, and any other id returns null.
		switch(floorId)
		{
			case 1: return _floorList[3];
			case 0: return _floorList[0];
		}
		return null;
	}

	/** 部屋を取得 */
	public GameMuseumRoom GetRoom(int roomId)
	{
		// Linear search that returns the first room with a matching Id, or null.
		for (int i = 0; i < _floorList.Count; i++)
		{
			if (_floorList[i].Id == roomId)
			{
				return _floorList[i];
			}
		}
		return null;
	}

	/** 部屋の移動 */
	public void MoveRoom(GameMuseumRoom room, bool isAnim = true)
	{
		// A null room is ignored, and so is a move requested while a floor change is still
		// running.
		if (room == null)
		{
			return;
		}

		if (_isRunningFloor)
		{
			return;
		}

		var showAct = new Action<GameMuseumRoom>(
			(target) =>
			{
				target.ShowMoveContents();
			});
		var hideAct = new Action<GameMuseumRoom>(
		(target) =>
		{
			target.HideMoveContents(true);
		});

		// Force-centers over 1 s, because MoveRoom may itself have set RUNNING. On completion it
		// clears _isRunningFloor and hides every room except the current one. With isAnim false
		// the completion runs at once.
		Action centerAct = () =>
		{
			UpdateCenterPosition(isAnim, 1, () =>
			{
				_isRunningFloor = false;
				for (int i = 0; i < _floorList.Count; i++)
				{
					if (_floorIdx == i)
					{
						continue;
					}
					hideAct(_floorList[i]);
				}
			}, true);
		};

		var prevRoom = Current;
		var prevFloor = Current.Floor;
		var prevBounds = prevRoom.RoomBounds;

		// room must be an element of _floorList, because Current indexes the list with this
		// result.
		_floorIdx = _floorList.IndexOf(room);
		//リサイズ処理
		showAct(_floorList[_floorIdx]);

		//フロアの違う移動
		var currFloor = Current.Floor;
		// Moving between floors runs the stair transition. Moving within a floor only re-centers.
		if (prevFloor != currFloor)
		{
			// The old floor's root room is shown for the transition when the previous room was not
			// that root.
			if (prevRoom.Id != prevRoom.FloorRoot.Id)
			{
				showAct(prevRoom.FloorRoot);
			}

			// Background Y for the second-floor art: 0 when arriving on floor 1, otherwise 680. It
			// is applied while the stairs cover is up.
			float f2TargetPosY = currFloor == 1 ? 0 : 680;
			Vector2 innerMovePos = new Vector2(0, prevBounds.yMin);
			float innerMoveDur = 1;

			//階段演出
			UpdateMoveType(MuseumMoveType.RUNNING);
			// The fade and the move share the 1 s duration, so the cover is fully in when the
			// completion snaps to the new room.
			GameReference.Instance.UI.StairsCover.FadeIn(innerMoveDur);

			//移動中
			transform.DOLocalMove(innerMovePos, innerMoveDur)
				.OnComplete(() =>
				{
				//行き先処理
				if (Current.Id != Current.FloorRoot.Id)
					{
						// Shows the new floor's root when the target room is not that root.
						showAct(Current.FloorRoot);
					}
					UpdateMoveType(MuseumMoveType.AUTO);

					//背景位置再調整
					_f2Tf.LocalPositionY(f2TargetPosY);

					var currBounds = Current.RoomBounds;
					// Snaps to the new room's lower bound while the cover hides the jump, then
					// fades out and centers.
					transform.LocalPositionY(currBounds.yMin);
					GameReference.Instance.UI.StairsCover.FadeOut(1f);
					centerAct();
				});

			SoundManager.Instance.PlaySound(SoundType.Step, false);

			// While this is true, further MoveRoom calls return early. It is cleared only by
			// centerAct's completion after the fade.
			_isRunningFloor = true;
		}
		else
		{
			centerAct();
		}


		//床の色を変更
		GameReference.Instance.UI.UpdateRoom(currFloor, isAnim);
		//移動中以外は移行先のフロアに移動
		Player.ReserveMoveFloor(room.Id);

		// These UI updates and the player's reserved floor run on both paths, before any tween
		// completes.
		GameReference.Instance.UI.ShowMoveRoom(isAnim);
	}

	/** 展示 */
	public GameDisplay GetDisplay(int dispId)
	{
		// Returns the first match found in list order, or null.
		for (int i = 0; i < _floorList.Count; i++)
		{
			var disp = _floorList[i].GetDisplay(dispId);
			if (disp != null)
			{
				return disp;
			}
		}
		return null;
	}

	/** 開放中の最新の展示を取得 */
	public GameDisplay GetNewestDisplay()
	{
		GameDisplay disp = null;
		for (int i=0; i<_floorList.Count; i++)
		{
			// The first room's newest display is taken without a release check. Later rooms
			// replace it only when theirs is released and has a higher DisplayId.
			var target = _floorList[i].NewestDisplay;
			if (disp == null)
			{
				disp = target;
			}
			else if (target.Data.IsRelease && disp.DisplayId < target.DisplayId)
			{
				disp = target;
			}
		}
		return disp;
	}


	/** 移動更新 */
	public void UpdatePosition(Vector2 localPos, bool isAnim, bool isForce = false)
	{
		// Ignored in AUTO. Unless forced, y is clamped to the current room's bounds, x passes
		// through, and the position is set at once.
		if (MoveType == MuseumMoveType.AUTO)
		{
			return;
		}

		var roomBounds = Current.RoomBounds;

		Vector2 endPos = localPos;
		if (!isForce)
		{
			endPos.y = Mathf.Clamp(localPos.y, roomBounds.yMin, roomBounds.yMax);
		}
		transform.localPosition = endPos;
	}

	/** 移動更新:中央に合わせる */
	public void UpdateCenterPosition(bool isAnim, float dur = 2, Action onComplete = null, bool isForce = false)
	{
		// Skipped while another scroll is RUNNING unless forced. MoveRoom forces it because it
		// sets RUNNING itself during floor changes.
		if (!isForce && MoveType == MuseumMoveType.RUNNING)
		{
			return;
		}

		// Resets the tracked tween list before new tweens are added.
		_moveTwList.Clear(false);

		//博物館位置
		var roomBounds = Current.RoomBounds;
		// Target y is the negated room center raised by 84, at least -room y and at most
		// bounds.yMax. With center y 300, room y 100 and yMax 500: -216 becomes -100, so the
		// button Y is 100 - 100 = 0.
		Vector2 endPos = -Current.GetCenterPosition();
		endPos += new Vector2(0, 84);

		endPos.y = Mathf.Max(endPos.y, -Current.transform.localPosition.y);
		endPos.y = Mathf.Min(endPos.y, roomBounds.yMax);

		//ボタンの位置
		float btnEndPosY = Current.transform.localPosition.y + endPos.y;
		
		if (isAnim)
		{
			// If the bus lock is held, both this call and the AUTO call on completion are refused,
			// because they pass no lock.
			UpdateMoveType(MuseumMoveType.RUNNING);

			//博物館
			_moveTwList.Add(transform.DOLocalMove(endPos, dur).OnComplete(() => 
			{
				UpdateMoveType(MuseumMoveType.AUTO);
				if (onComplete != null)
				{
					onComplete();
				}
			}));

			//ボタン
			_moveTwList.Add(GameReference.Instance.SelectDialog.MoveContainer.transform.DOLocalMoveY(btnEndPosY, dur));
		}
		else
		{
			// Without animation, the museum and the button container jump to their targets and
			// onComplete runs synchronously.
			transform.localPosition = endPos;
			GameReference.Instance.SelectDialog.MoveContainer.transform.LocalPositionY(btnEndPosY);
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	/** 展示を指定して移動を更新 */
	public void UpdatePosition(GameDisplay disp, bool isAnim)
	{
		if (disp == null)
		{
			return;
		}

		// Acts only in AUTO. Target y is -display y + 84, clamped to 0..240: a display at -100
		// gives 184, and one at 200 gives 0.
		if (MoveType == MuseumMoveType.AUTO)
		{
			float targetY = Mathf.Clamp(-disp.transform.localPosition.y + 84, 0, 240);
			if (isAnim)
			{
				transform.DOLocalMoveY(targetY, 2);
			}
			else
			{
				transform.LocalPositionY(targetY);
			}
		}
	}

	/** 入り口のタイルを取得 */
	public Vector2Int GetEntranceTypePos(EntranceType type)
	{
		List<Vector2Int> list = null;
		// WAY hands off to the move-tile deck. Any type without its own case, such as SIDE, picks
		// the right or left list at random.
		switch (type)
		{
			case EntranceType.RIGHT:
				list = _entranceRightPosList;
				break;
			case EntranceType.LEFT:
				list = _entranceLeftPosList;
				break;
			case EntranceType.BUS:
				list = _entranceBusPosList;
				break;
			case EntranceType.WAY:
				return GetMoveTilePos();
			default:
				list = Utils.GetRandomBool() ? _entranceRightPosList : _entranceLeftPosList;
				break;
		}
		int idx = Utils.GetRandom(0, list.Count - 1);
		var targetPos = list[idx];
		return targetPos;
	}
	/** 移動タイルを取得 */
	public Vector2Int GetMoveTilePos()
	{
		// The index starts at -1, so the first call uses entry 0. Wrapping reshuffles the deck,
		// and the tile always comes from Root.
		_moveCellTypeIdx++;
		if (_moveCellTypeList.Count <= _moveCellTypeIdx)
		{
			_moveCellTypeIdx = 0;
			_moveCellTypeList.Shuffle();
		}
		return GetMoveTilePos(Root, _moveCellTypeList[_moveCellTypeIdx]);
	}
	/** 移動タイルを取得 */
	public Vector2Int GetMoveTilePos(GameMuseumRoom room, MoveCellType type)
	{
		switch (type)
		{
			case MoveCellType.ENTRANCE:
				// ENTRANCE picks one of three rectangles at random, given by the GetRandom ranges.
				switch(Utils.GetRandom(0, 2))
				{
					case 1:
						return new Vector2Int(Utils.GetRandom(14, 17), Utils.GetRandom(22, 25));
					case 2:
						return new Vector2Int(Utils.GetRandom(6, 25), Utils.GetRandom(26, 27));
					default:
						return new Vector2Int(Utils.GetRandom(13, 18), Utils.GetRandom(11, 21));
				}
			case MoveCellType.MUSEUM:
				List<GameDisplay> dispList = new List<GameDisplay>();
				// A copy is shuffled, so the room's own DisplayList keeps its order.
				dispList.AddRange(room.DisplayList.ToArray());
				dispList.Shuffle();
				GameDisplay targetDisp = null;
				for (int i=0; i<dispList.Count; i++)
				{
					if (dispList[i].Data.IsRelease)
					{
						targetDisp = dispList[i];
						break;
					}
				}
				if (targetDisp == null)
				{
					// Falls back to the first display even if it is not released, which requires
					// the room to have at least one display.
					targetDisp = room.DisplayList[0];
				}
				// Targets a random relay cell of the chosen display's stand.
				var entity = targetDisp.Stand.RelayEtList[Utils.GetRandom(0, targetDisp.Stand.RelayEtList.Count - 1)];
				return entity.CellPosition;

			default:
				// ROAD, and any other kind, use the strip x 2 to 29, y 8 to 10.
				return new Vector2Int(Utils.GetRandom(2, 29), Utils.GetRandom(8, 10));
		}
	}

	/** 来場者エンティティを取得 */
	protected PersonEntity GetPersonEt()
	{
		// The same pattern as the cell deck: the index starts at -1 and the list is reshuffled on
		// wrap, so each entry appears once per pass.
		_personIdx++;
		if (_personEtList.Count <= _personIdx)
		{
			_personIdx = 0;
			_personEtList.Shuffle();
		}
		return _personEtList[_personIdx];
	}

	/** 来場者を追加 */
	public void AddPerson(EntranceType type, int cnt)
	{
		// Non-bus visitors go to the timed queue. Bus visitors go to both the spawn queue and the
		// count that must leave before the bus can depart.
		if (type != EntranceType.BUS)
		{
			_personCnt += cnt;
		}
		else
		{
			_personBusCnt += cnt;
			_personBusCntEnd += cnt;
		}
	}

	/** 来場者を生成(道) */
	public GamePerson CreatePersonByWay(GameMuseumRoom room, bool isThrough)
	{
		return CreatePerson(room, EntranceType.WAY, isThrough);
	}

	/** 来場者を生成 */
	public GamePerson CreatePerson(EntranceType type, bool isThrough)
	{
		return CreatePerson(Root, type, isThrough);
	}

	/** 来場者を生成 */
	public GamePerson CreatePerson(GameMuseumRoom room, EntranceType type, bool isThrough)
	{
		// Bus visitors are always children with an id from GetRandom(1, 6) and do not use the
		// deck. Every other type draws from the shuffled pool.
		var pEt = (type == EntranceType.BUS) ? new PersonEntity(PersonType.CHILD, Utils.GetRandom(1, 6)) : GetPersonEt();
		var ctl = GamePerson.Create(pEt.Type, pEt.Id, room.PersonContainer);
		ctl.name = $"Person{pEt.Id}";
		room.JoinPerson(ctl);
		// A visitor who joins a room other than the one on view starts hidden.
		if (Current.Id != room.Id)
		{
			ctl.HideContent();
		}

		ctl.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);
		
		//削除時通知
		ctl.OnRemove = (ctl2) => {
			// Removal unjoins the visitor. A bus visitor also lowers the remaining count, floored
			// at 0; after AddPerson(BUS, 5), the fifth removal starts RunFadeoutBus if the bus is
			// still present.
			if (ctl2.JoinedRoom != null)
			{
				ctl2.JoinedRoom.UnjoinPerson(ctl2);
			}

			//バス
			if (ctl2.IsBus)
			{
				_personBusCntEnd = Mathf.Max(_personBusCntEnd - 1, 0);
				//バス終了
				if (_isBus && _personBusCntEnd <= 0)
				{
					RunFadeoutBus();
				}
			}
		};

		// When not passing through, all three cases make the same call, RunStartToExit(type,
		// false).
		if (!isThrough)
		{
			switch (type)
			{
				case EntranceType.BUS:
					ctl.RunStartToExit(type, false);
					break;
				case EntranceType.WAY:
					ctl.RunStartToExit(type, false);
					break;
				default:
					ctl.RunStartToExit(type, false);
					break;
			}
			
		}
		else
		{
			// In through mode, a root room runs the visitor through. Other rooms run start-to-exit
			// in through mode.
			if (room.Data.IsRoot)
			{
				ctl.RunThrough(type);
			}
			else
			{
				ctl.RunStartToExit(type, true);
			}
		}
		return ctl;
	}

	/** 動物を生成 */
	public GamePerson CreateAnimal(PersonType type, int id = 0)
	{
		// An id of zero or below is replaced with GetRandom(1, 2).
		if (id <= 0)
		{
			id = Utils.GetRandom(1, 2);
		}

		var room = Root;

		var pEt = new PersonEntity(type, id);
		var ctl = GameAnimal.Create(type, pEt.Id, room.PersonContainer);
		room.JoinPerson(ctl);
		if (Current.Id != room.Id)
		{
			ctl.HideContent();
		}

		ctl.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);

		//削除時通知
		ctl.OnRemove = (ctl2) => {
			if (ctl2.JoinedRoom != null)
			{
				ctl2.JoinedRoom.UnjoinPerson(ctl2);
			}
		};

		// Animals always join Root, pass through from a side entrance and change no counters.
		ctl.RunThrough(EntranceType.SIDE);
		return ctl;
	}

	/** 博士を生成 */
	public GamePerson CreateDoctor(bool isTutorial = false)
	{
		var room = Root;

		// Only one doctor exists at a time: the call returns null while one is present. OnRemove
		// clears Doctor so a new one can be created.
		if (Doctor != null)
		{
			return null;
		}

		var ctl = GamePerson.Create(PersonType.MAIN, 2, room.PersonContainer);
		room.JoinPerson(ctl);
		ctl.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);

		//削除時通知
		ctl.name = "Doctor";
		ctl.OnRemove = (ctl2) => {
			if (ctl2.JoinedRoom != null)
			{
				ctl2.JoinedRoom.UnjoinPerson(ctl2);
			}

			Doctor = null;
		};

		if (isTutorial)
		{
			// The tutorial doctor starts at the first bus cell under manual control. Otherwise it
			// walks in from a random side entrance.
			ctl.UpdateTilePos(_entranceBusPosList[0]);
			ctl.RunManual();
		}
		else
		{
			ctl.UpdateTilePos(GetEntranceTypePos(EntranceType.SIDE));
			ctl.RunStartToExit(EntranceType.SIDE, false);
		}

		Doctor = ctl;

		return ctl;
	}

	/** バスをフェードイン */
	public void RunFadeinBus(int cnt, Action onComplete)
	{
		// Bus visitors are queued only when the bus fade-in finishes, not when this method is
		// called.
		_bus.RunFadein(true, () =>
		{
			AddPerson(EntranceType.BUS, cnt);
		});

		var rootBounds = Root.RoomBounds;

		//移動
		Vector2 startPos = transform.localPosition;
		// The view scrolls to Root's upper bound over 1 s, holds for 6 s, then scrolls back over 1
		// s, for 8 s in all.
		Vector2 endPos = new Vector2(0, rootBounds.yMax);
		if (Root != Current)
		{
			Root.ShowMoveContents();

			if (Current.Floor != 0 && Current != Current.FloorRoot)
			{
				Current.FloorRoot.ShowMoveContents();
			}
		}

		// Must come before the sequence, because UpdatePosition returns in AUTO. The BUS lock also
		// keeps unlocked scroll requests out during the 8 s.
		UpdateMoveType(MuseumMoveType.RUNNING, MuseumMoveLock.BUS);

		var seq = DOTween.Sequence().SetId(GamePerson.ID_TWEEN);
		//移動 - 通常通り
		seq.Append(DOVirtual.Float(0, 1, 1, (rate) =>
		{
			var pos = Vector2.Lerp(startPos, endPos, rate);
			UpdatePosition(pos, false, true);
		}).SetEase(Ease.Linear));
		//停止
		seq.AppendInterval(6);
		//移動 - 逆再生
		seq.Append(DOVirtual.Float(1, 0, 1, (rate) =>
		{
			var pos = Vector2.Lerp(startPos, endPos, rate);
			UpdatePosition(pos, false, true);
		}).SetEase(Ease.Linear));

		seq.OnComplete(() =>
		{
			// Passing BUS is required to clear the lock. The contents shown for the scroll are
			// then hidden again.
			UpdateMoveType(MuseumMoveType.AUTO, MuseumMoveLock.BUS);
			if (onComplete != null)
			{
				onComplete();
			}

			if (Root != Current)
			{
				Root.HideMoveContents(true);
				if (Current.Floor != 0 && Current != Current.FloorRoot)
				{
					Current.FloorRoot.HideMoveContents(true);
				}
			}
		});

		// Set at once, so removing bus visitors can trigger the fade-out even before the fade-in
		// completes.
		_isBus = true;
	}

	/** バスをフェードアウト */
	public void RunFadeoutBus()
	{
		_bus.RunFadeout(true, () =>
		{
			// IsBus stays true until the fade-out animation finishes.
			_isBus = false;
		});
	}

	/** ドアを閉じる */
	public void RunDoorClose()
	{
		// Uses the same clip that a first run plays in Init.
		Mivera.Utils.Play(_doorAnim, "EntranceDoor", 1f);
	}

	/** ドアを開ける */
	public void RunDoorOpen(bool isAnim)
	{
		if (isAnim)
		{
			Mivera.Utils.Play(_doorAnim, "EntranceDoorOpen", 1f);
		}
		else
		{
			Mivera.Utils.Play(_doorAnim, "EntranceDoorKeep", 1f);
		}
	}

	/** 終了報酬を更新 */
	public void UpdateRewardClose()
	{
		//放置終了時間チェック
		NetworkManager.Instance.GetCloseSec((sec) =>
		{
			// The result arrives in a callback, and zero or negative seconds pay nothing.
			if (0 < sec)
			{
				UpdateCloseReward(sec);
			}
		});
	}

	/** 終了報酬を更新(割り出し処理) */
	public void UpdateCloseReward(long sec)
	{
		var mgr = DataManager.Instance;

		var museum = mgr.Museum.Current;

		long money = 0;
		long moneyMax = 0;
		int museumVisitor = 0;
		Dictionary<int, int> dispDic = null;
		// The payout is computed first, then applied to the displays, the money and the museum's
		// visitor count.
		GetCloseReward(sec, out money, out moneyMax, out museumVisitor, out dispDic);

		//売店展示にprobabilityトレード来客を反映
		foreach (var key in dispDic.Keys)
		{
			var dispDt = museum.GetDisplay(key);
			if (dispDt != null)
			{
				dispDt.Own.Target.AddVisitor(dispDic[key], true);
			}
		}

		//お金を反映
		mgr.Game.AddCloseReward(money, moneyMax);
		Debug.LogFormat("バックグラウンド報酬(追加): {0}", money);

		//旧博物館の来客を反映
		DataManager.Instance.Museum.Current.AddVisitor(museumVisitor);

		GameReference.Instance.UI.UpdateRewardCloseTxt();
	}

	public void GetCloseReward(long sec, out long money, out long moneyMax, out int museumVisitor, out Dictionary<int, int> dispDic)
	{
		//メダルを割り出す
		var mgr = DataManager.Instance;
		var museum = mgr.Museum.Current;

		//来客を割り出す(売店)
		List<DisplayData> saleOwnList = new List<DisplayData>();
		//平均到達金額取得：2021/11/20 最大20回来客が行き渡る金額を参考に調整
		int chgCntSum = 0;
		// A shop counts only when it is released, owned and has parts. Its charge is
		// max(floor(ChargeBase * OwnPercent% * 0.8), 1); ChargeBase 50 at 100% gives 40.
		for (int i = 0; i < museum.Display.List.Count; i++)
		{
			var dispData = museum.Display.List[i];
			if (!dispData.IsRelease)
			{
				continue;
			}
			if (dispData.Own == null || dispData.Own.Target.PartCnt.Value <= 0)
			{
				continue;
			}

			saleOwnList.Add(museum.Display.List[i]);

			int chgCnt = Mathf.Max(Mathf.FloorToInt(dispData.Own.Target.ChargeBase * dispData.Own.Target.OwnPercent.Value * 0.01f * 0.8f), 1);
			chgCntSum += chgCnt;
		}

		//鋳型の到達金額
		var chgCntAvg = Mathf.RoundToInt(chgCntSum / Mathf.Max(saleOwnList.Count, 1));

		//平均20回来客が行く売店をイメージしてみて
		//展示の数に合わせて基礎来客数上昇値を調整する
		//1分当たり6回(保険で+率10%)の来客として調整、また時間の単位は秒
		float personPer = (mgr.Museum.Current.VisitorNum.Percent + 100) * 0.01f;
		var idleVisitorMax = 20;
		// That is six visitors per minute at 0% bonus, capped at 20 per shop. With 100 s and 3
		// shops, 10 visitors give each shop 3 and 1 left over.
		var visitNum = Mathf.Clamp(Mathf.FloorToInt(sec * personPer / 10f), 0, saleOwnList.Count * idleVisitorMax);
		var visitNumSmt = Mathf.Clamp(Mathf.FloorToInt((float)visitNum / (float)saleOwnList.Count), 0, idleVisitorMax);
		var visitNumMdr = Mathf.Max(visitNum - visitNumSmt * saleOwnList.Count, 0);

		//お金
		money = visitNum * chgCntAvg;
		// The ceiling is what a full cap of 20 visitors per shop would pay at the average charge,
		// with the average rounded down by integer division.
		moneyMax = saleOwnList.Count * idleVisitorMax * chgCntAvg;
		museumVisitor = 0;

		//売店展示にprobabilityトレード来客を反映
		dispDic = new Dictionary<int, int>();
		string debugMsg = string.Empty;
		for (int i = 0; i < saleOwnList.Count; i++)
		{
			// The first visitNumMdr shops get one extra visitor, so the shares add up to visitNum:
			// 4, 3, 3 in the example above.
			var dispData = saleOwnList[i];
			//果物の来客
			var dispPer = visitNumSmt + ((i < visitNumMdr) ? 1 : 0);

			//果物毎にお金
			var chgCnt = Mathf.Max(Mathf.FloorToInt(dispData.Own.Target.ChargeBase * dispData.Own.Target.OwnPercent.Value * 0.01f * 0.8f), 1);
			//ディスプレイ登録処理
			dispDic[dispData.Id] = dispPer;

			debugMsg += string.Format("disp{0}:{1}({2}) ", dispData.Id, dispPer, chgCnt);

			// museumVisitor ends equal to the sum of the shares.
			museumVisitor += dispPer;
		}
	}

	/** 来た人数 */
	protected void OnPersonVisit(GamePerson person)
	{
		// Counts one museum visitor for each visit event.
		DataManager.Instance.Museum.Current.AddVisitor(1);
	}
	/** 使った人数 */
	protected void OnPersonDisplay(GamePerson person, DisplayData dispDt)
	{
		if (dispDt != null && dispDt.Own != null)
		{
			// A display with no owner data records no use.
			dispDt.Own.Target.AddVisitor(1, true);
		}
	}

	protected void OnDialogShowComplete(GameDialog dialog)
	{
		// Hides the current room's movable contents when two or more dialogs are open.
		var backBtnList = GameDialog.BackBtnList;
		//ダイアログを二個以上開いている時は自分を非表示
		if (2 <= backBtnList.Count)
		{
			GameReference.Instance.Museum.Current.HideMoveContents(false);
		}
	}

	protected void OnDialogHideComplete(GameDialog dialog)
	{
		var mgr = DataManager.Instance;

		var backBtnList = GameDialog.BackBtnList;
		// With no dialog left, restores the tab in AUTO and runs the ending, review and login
		// checks in that order.
		if (backBtnList.Count <= 0)
		{
			//タブ2-再表示
			if (MoveType == MuseumMoveType.AUTO)
			{
				GameReference.Instance.UI.ShowTab2(true);
			}

			//ゲーム終了予約(表示ダイアログ閉じる毎確認)
			if (mgr.Game.IsReserveEnding.Value)
			{
				GameReference.Instance.UI.ShowEnding();
			}

			//レビュー
			if (backBtnList.Count <= 0)
			{
				GameReference.Instance.UI.ShowReview();
			}

			//ログインチェック
			if (backBtnList.Count <= 0)
			{
				GameReference.Instance.UI.CheckLogin(0f);
			}
		}

		//最早ダイアログを閉じる時には自分を再表示
		if (backBtnList.Count <= 1)
		{
			// Shows the contents again once one dialog or none remains, matching the threshold of
			// two in OnDialogShowComplete.
			GameReference.Instance.Museum.Current.ShowMoveContents();
		}
	}
}
