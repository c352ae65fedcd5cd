/*
 * Runs one museum floor room. Init loads the room's floor data from DataManager, sets up its
 * displays and partitions, subscribes to each display stand's status event, and derives vertical
 * bounds from the released displays and the main camera. It then restores saved coins and starts a
 * repeating sort-order refresh. People, coins and the cleaner are tracked so that Pause/Resume and
 * Hide/ShowMoveContents reach all of them. SetTilePart marks wall cells and collects per-direction
 * exit cells, which GetMoveFloorPos draws from for the neighbor room whose Id matches. PersonList
 * and MoneyList are created only in Init, so Init (with a parent) must run before the methods that
 * use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using DG.Tweening;

[DefaultExecutionOrder(2)]
[RequireComponent(typeof(SortingLayerControl))]
public class GameMuseumRoom : ObjectBase, ITilePart
{
	public const float POS_Y_MAX = 248f;

	// Parent.

	[SerializeField]
	protected Transform _personContainer = null;
	[SerializeField, Space(10f)]
	protected Transform _moneyContainer = null;
	[SerializeField]
	protected Transform _displayContainer = null;
	[SerializeField]
	protected List<GameDisplay> _displayList = new List<GameDisplay>();

	/// <summary>
	/// Vertical span of the released displays in local y; x and width stay 0. GetCenterPosition
	/// reads its top.
	/// </summary>
	protected Rect _displayBounds = Rect.zero;
	/// <summary>
	/// Vertical range worked out from the camera view and offset by this room's local y; x and
	/// width stay 0.
	/// </summary>
	protected Rect _roomBounds = Rect.zero;
	[SerializeField]
	protected List<GamePartition> _partitionList = new List<GamePartition>();
	/// <summary>
	/// Index in _displayList of the released display with the highest DisplayId; it stays 0 when
	/// none is released.
	/// </summary>
	protected int _newestDisplayIdx = 0;

	[SerializeField]
	protected GameMuseumBreak _break = null;
	[SerializeField]
	protected GameMuseumBreak _tutorialBreak = null;
	[SerializeField, Space(10f)]
	protected ObjectRenderer _tilePrefab = null;
	[SerializeField]
	protected GameTileControl _tile = null;
	/// <summary>
	/// Init adds this floor's BaseOrder to it, and the looping tween set up in Init refreshes it
	/// every 0.1 s.
	/// </summary>
	public MuseumOrder ObjectOrder = new MuseumOrder(3);

	// Connect room.

	[SerializeField, Space(10f)]
	protected GameMuseumRoom _upRoom = null;
	[SerializeField]
	protected GameMuseumRoom _downRoom = null;
	[SerializeField]
	protected GameMuseumRoom _rightRoom = null;
	[SerializeField]
	protected GameMuseumRoom _leftRoom = null;

	/// <summary>
	/// These four exit-cell lists are filled by SetTilePart from tile tags 6 to 9 and returned by
	/// reference from GetMoveFloorPosList.
	/// </summary>
	protected List<Vector2Int> _upPosList = new List<Vector2Int>();
	protected List<Vector2Int> _downPosList = new List<Vector2Int>();
	protected List<Vector2Int> _rightPosList = new List<Vector2Int>();
	protected List<Vector2Int> _leftPosList = new List<Vector2Int>();

	/// <summary>
	/// False after HideMoveContents and true after ShowMoveContents; CreateGold hides a new coin
	/// while this is false.
	/// </summary>
	protected bool _isShowMoveContents = true;
	protected bool _isPause = false;
	protected SortingLayerControl _sorting = null;

	// Setting.
	public bool IsDebugTile = false;

	protected List<ObjectRenderer> _tileList = new List<ObjectRenderer>();
	private bool _tilePartEnable = true;
	protected GameCleaner _cleaner = null;

	/// <summary>
	/// Shared material of the first coin created. The shimmer tween sets _ColorRate on it, so every
	/// renderer sharing that material shimmers in step.
	/// </summary>
	protected Material _moneyMt = null;
	protected Tween _moneyTw = null;
	protected Tween _orderTw = null;

	public GameMuseum Parent { get; protected set; }

	// Data.

	public int Id = 1;
	public sbyte Floor = 1;

	/// <summary>
	/// Gives each floor its own block of sorting orders; for example, Floor 2 gives 20000.
	/// </summary>
	public int BaseOrder { get { return 10000 * Floor; } }
	public Transform PersonContainer { get { return _personContainer; } }
	public Transform MoneyContainer { get { return _moneyContainer; } }
	public Transform DisplayContainer { get { return _displayContainer; } }
	public List<GameDisplay> DisplayList { get { return _displayList; } }
	/// <summary>
	/// Indexes the list directly, so it throws when _displayList is empty.
	/// </summary>
	public GameDisplay NewestDisplay { get { return DisplayList[_newestDisplayIdx]; } }
	public Rect RoomBounds { get { return _roomBounds; } }
	public List<GamePartition> PartitionList { get { return _partitionList; } }
	public GameTileControl Tile { get { return _tile; } }
	public GameMuseumRoom UpRoom { get { return _upRoom; } }
	public GameMuseumRoom DownRoom { get { return _downRoom; } }
	public GameMuseumRoom RightRoom { get { return _rightRoom; } }
	public GameMuseumRoom LeftRoom { get { return _leftRoom; } }
	public GameMuseumRoom FloorRoot { get { return Parent.GetFloorRoot(Floor); } }

	public SortingLayerControl Sorting
	{
		get
		{
			// Looked up on first use and cached. RequireComponent guarantees the component exists
			// on this object.
			if (_sorting == null) { _sorting = GetComponent<SortingLayerControl>(); }
			return _sorting;
		}
	}

	public FloorData Data { get; protected set; }

	public List<GamePerson> PersonList { get; protected set; }
	public List<GameMoney> MoneyList { get; protected set; }
	public bool IsCleaner { get { return _cleaner != null; } }

	// Functions.

	public bool Init(GameMuseum parent)
	{
		Parent = parent;
		return Init();
	}

	public override bool Init()
	{
		// Parent is checked before base.Init, so the parameterless overload fails unless
		// Init(GameMuseum) or an earlier call has set Parent.
		if (Parent == null) { return false; }
		if (!base.Init()) { return false; }

		DataManager dataMn = DataManager.Instance;
		FloorData floor = dataMn.Museum.Current.GetFloor(Id);
		Data = floor;

		// Adds to the base already stored in ObjectOrder rather than replacing it.
		ObjectOrder.BaseOrder += BaseOrder;

		PersonList = new List<GamePerson>();
		MoneyList = new List<GameMoney>();

		if (_tutorialBreak != null)
		{
			int tutorialId = dataMn.Game.TutorialId.Value; 
			// Any tutorial id of 1 or higher shows level 2 of the tutorial break; otherwise level
			// 0 is shown.
			_tutorialBreak.UpdateView((1 <= tutorialId ? 2 : 0), false);
		}

		// Centers the tile grid horizontally and drops it 43 cell heights. For example, a length
		// of 32 cells at a unit width of 16 gives x = -256.
		Vector2 tilePos = new Vector2(_tile.Length.x * _tile.UnitSize.x * -0.5f, -43f * _tile.UnitSize.y);
		_tile.transform.localPosition = tilePos;

		RegisterTilePart();

		for (int i = 0; i < _displayList.Count; i++)
		{
			GameDisplay disp = _displayList[i];
			// Each display is initialized before UpdateNewestDisplay reads its Data, and OnDestroy
			// unsubscribes from the same stands.
			disp.Init(this);

			// Register.
			disp.Stand.OnStatusUpdate += OnStandStatusUpdate;
		}

		UpdateNewestDisplay();

		for (int i = 0; i < _partitionList.Count; i++)
		{
			GamePartition prt = _partitionList[i];
			prt.Init(this);
		}

		// An exception in this block is only logged. Init still goes on to restore coins, start
		// the order tween and return true.
		try
		{
			UpdatePartition(NewestDisplay);

			Tile.UpdatePart();

			_break.UpdateView(NewestDisplay, false);
			// Refreshes the tile view once more, 3 seconds after setup.
			DOVirtual.DelayedCall(3f, () => { UpdateTileView(); });

			UpdateView(false);
		}
		catch (Exception ex)
		{
			Debug.LogFormat("Exception: {0}", ex.ToString());
		}

		// Coins are restored after the displays are set up, so each restored coin can join its
		// display.
		RestoreGolds(Data.GetMoneyEtList());
		// Repeats every 0.1 s until the room is destroyed, and while paused it skips the order
		// refresh. The final true ignores Time.timeScale.
		_orderTw = DOVirtual.DelayedCall(0.1f, () => { if (!_isPause) { ObjectOrder.UpdateOrder(); } }, true).SetLoops(-1);

		// False selects RunClean rather than the show-then-clean animation used on release.
		UpdateCleaner(false);

		Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);

		return true;
	}

	/// <summary>
	/// Kills the looping coin shimmer and order tweens and detaches from the stand events so that
	/// no callback reaches the destroyed room.
	/// </summary>
	protected void OnDestroy()
	{
		UnregisterTilePart();

		if (_moneyTw != null)
		{
			_moneyTw.Kill(); _moneyTw = null;
		}
		_orderTw.Clear(false);

		// UnRegister.
		for (int i = 0; i < _displayList.Count; i++)
		{
			_displayList[i].Stand.OnStatusUpdate -= OnStandStatusUpdate;
		}
	}

	public void Pause()
	{
		// The guard makes repeated calls no-ops. _isPause also stops the order tween from
		// refreshing ObjectOrder.
		if (_isPause) { return; }

		if (_cleaner != null) { _cleaner.Pause(); }

		// The loops run backward over the lists.
		for (int i = PersonList.Count - 1; 0 <= i; i--) { PersonList[i].Pause(); }
		for (int i = MoneyList.Count - 1; 0 <= i; i--) { MoneyList[i].Pause(); }

		for (int i = _displayList.Count - 1; 0 <= i; i--) { _displayList[i].Pause(); }

		_isPause = true;
	}

	public void Resume()
	{
		// Mirrors Pause: it does nothing unless paused, and it resumes the same groups of objects.
		if (!_isPause) { return; }

		if (_cleaner != null) { _cleaner.Resume(); }

		for (int i = PersonList.Count - 1; 0 <= i; i--) { PersonList[i].Resume(); }
		for (int i = MoneyList.Count - 1; 0 <= i; i--) { MoneyList[i].Resume(); }

		for (int i = _displayList.Count - 1; 0 <= i; i--) { _displayList[i].Resume(); }

		_isPause = false;
	}

	public void HideMoveContents(bool isDisplay)
	{
		// isDisplay decides whether the displays are hidden too; people, coins and the cleaner are
		// always hidden.
		_isShowMoveContents = false;

		if (_cleaner != null) { _cleaner.HideContent(); }

		for (int i = PersonList.Count - 1; 0 <= i; i--)
		{
			GamePerson ctl = PersonList[i];
			// Entries already marked IsRemove are dropped from the list instead of hidden.
			// Iterating backward keeps each removal from skipping the next entry.
			if (ctl.IsRemove) { PersonList.Remove(ctl); }
			else { ctl.HideContent(); }
		}

		for (int i = MoneyList.Count - 1; 0 <= i; i--)
		{
			GameMoney ctl = MoneyList[i];
			if (ctl.IsRemove) { MoneyList.Remove(ctl); }
			else { ctl.HideContent(); }
		}

		if (isDisplay) { for (int i = 0; i < _displayList.Count; i++) { DisplayList[i].HideContent(); } }
	}

	public void ShowMoveContents()
	{
		// Does nothing before Init. Unlike HideMoveContents, it always restores the displays.
		if (!_isInit) { return; }

		_isShowMoveContents = true;

		if (_cleaner != null) { _cleaner.RestoreContent(); }

		for (int i = PersonList.Count - 1; 0 <= i; i--)
		{
			GamePerson ctl = PersonList[i];
			if (ctl.IsRemove) { PersonList.Remove(ctl); }
			else { ctl.RestoreContent(); }
		}

		for (int i = MoneyList.Count - 1; 0 <= i; i--)
		{
			GameMoney ctl = MoneyList[i];
			if (ctl.IsRemove) { MoneyList.Remove(ctl); }
			else { ctl.RestoreContent(); }
		}

		for (int i = 0; i < _displayList.Count; i++) { DisplayList[i].RestoreContent(); }
	}

	public GameDisplay GetDisplay(int dispId)
	{
		// Linear search that returns the first display with a matching id, or null when none
		// matches.
		for (int i = 0; i < _displayList.Count; i++)
		{
			GameDisplay disp = _displayList[i];
			if (disp.DisplayId == dispId) { return disp; }
		}

		return null;
	}

	public GamePartition GetPartition(int partitionId)
	{
		for (int i = 0; i < _partitionList.Count; i++)
		{
			GamePartition prt = _partitionList[i];
			if (prt.Id == partitionId) { return prt; }
		}

		return null;
	}

	protected void UpdateNewestDisplay()
	{
		// Update newest & range display.
		int newestIdx = 0;
		// minY, maxY and the starting index come from display 0 even when that display is not
		// released. If no display is released, the span is display 0's y with height 0.
		float minY = _displayList[0].transform.localPosition.y;
		float maxY = minY;
		for (int i = 0; i < _displayList.Count; i++)
		{
			GameDisplay disp = _displayList[i];
			if (disp.Data.IsRelease)
			{
				if (_displayList[newestIdx].DisplayId < disp.DisplayId)
				{
					newestIdx = i;
				}

				float posY = disp.transform.localPosition.y;

				if (maxY < posY) { maxY = posY; }
				else if (posY < minY) { minY = posY; }
			}
		}

		// orthographicSize is half the view height, so doubling it gives the full height in world
		// units; screenPerUnit is pixels per unit. For example, size 5 and a 1000-pixel screen
		// give 100.
		float orthoSize = Camera.main.orthographicSize * 2f;
		float screenPerUnit = Screen.height / orthoSize;
		// Half the screen height in world units, divided by the room's world scale and lowered by
		// 300. With the numbers above and a scale of 0.01, this gives 500 - 300 = 200.
		float roomMinY = (Screen.height * 0.5f / screenPerUnit) / transform.lossyScale.y - 300f;

		_newestDisplayIdx = newestIdx;

		_displayBounds = new Rect(0f, minY, 0f, maxY - minY);

		// The root floor gets 492 added to the lower edge instead of the 300 used for other
		// floors.
		if (Data.IsRoot)
		{
			float roomMaxY = (-Screen.height * 0.5f / screenPerUnit) / transform.lossyScale.y + (480f + 12f);
			_roomBounds = new Rect(0f, roomMinY - transform.localPosition.y, 0f, roomMaxY - roomMinY);
		}
		else
		{
			float roomMaxY = (-Screen.height * 0.5f / screenPerUnit) / transform.lossyScale.y + 300f;
			_roomBounds = new Rect(0f, roomMinY - transform.localPosition.y, 0f, roomMaxY - roomMinY);
		}
	}

	public void UpdateView(bool isAnim)
	{
		if (!_isInit) { return; }

		// Update display contents view.
		bool isDoctor = false;
		// Every display is refreshed, and Parent.CreateDoctor is called once if any display's
		// owned target has an UPDATE info type.
		for (int i = 0; i < _displayList.Count; i++)
		{
			_displayList[i].UpdateView(isAnim);
			_displayList[i].Sorting.UpdateLayer();

			// Doctor Check.
			if (_displayList[i].Data.Own != null && _displayList[i].Data.Own.Target != null)
			{
				isDoctor = isDoctor || (_displayList[i].Data.Own.Target.Info.Type == InformationType.UPDATE);
			}
		}

		if (isDoctor) { Parent.CreateDoctor(); }

		Tile.UpdatePart();
		UpdateTileView();
	}

	public void UpdateDisplay(int dispId)
	{
		GameDisplay disp = GetDisplay(dispId);
		if (disp == null) { return; }

		// Display minY ~ maxY range re-calculate.
		UpdateNewestDisplay();

		// Break Update.
		_break.UpdateView(disp, true);

		// Partition Open.
		UpdatePartition(disp);

		// Camera Update.
		Parent.UpdateCenterPosition(true, 2f);

		// The stand stays locked for the same 2 seconds passed to UpdateCenterPosition, then the
		// display animates in.
		disp.Stand.Controllable = false;

		// Display Update.
		DOVirtual.DelayedCall(2f, () =>
		{
			disp.Stand.Controllable = true;
			disp.UpdateView(true);

			Tile.UpdatePart();
			UpdateTileView();
		});
	}

	public Vector2 GetCenterPosition()
	{
		Rect bounds = _displayBounds;

		// Top of the released-display span moved into the parent's space; for example, yMax 120
		// with the room at y 300 gives 420.
		float distY = bounds.yMax + transform.localPosition.y;
		return new Vector2(transform.localPosition.x, distY);
	}

	protected void UpdatePartition(GameDisplay disp)
	{
		if (disp == null) { return; }

		// disp is only null-checked; SetPartition receives the whole room.
		MuseumMaster.SetPartition(this);
	}

	public RelayEntity GetDisplayRelayEt(Vector2 pos, int dispId, bool isBus)
	{
		GameDisplay disp = GetDisplay(dispId);
		if (disp == null) { return null; }

		// Check Exit Ticket.
		if (disp.Data.Own == null || disp.Data.Own.Target.OwnPercent.Value <= 0)
		{
			if (Utils.GetRandom(1, 100) <= 80)
			{
				return null;
			}
		}

		// Picks left or right at random and asks the display for an empty entity on that side.
		RelayDirection dir = Utils.GetRandomBool() ? RelayDirection.RIGHT : RelayDirection.LEFT;
		RelayEntity ctlEt = disp.GetRelayEtEmpty(dir, isBus);

		return ctlEt;
	}

	public Vector2Int GetRelayCellPos(Vector2Int currentTile)
	{
		Vector2Int cellPos = currentTile;
		// Rows 63 and above are pulled back to row 62 minus a random offset. Other cells snap to
		// whichever column, 6 or 25, is nearer and get a small vertical jitter. For example, x =
		// 15 goes to column 6 and x = 16 goes to column 25.
		if (63 <= currentTile.y) { cellPos.y = 62 - Utils.GetRandom(0, 5); }
		else if (Mathf.Abs(currentTile.x - 6) <= Mathf.Abs(currentTile.x - 25))
		{
			cellPos.x = 6 + Utils.GetRandom(0, 4);
			cellPos.y += Utils.GetRandom(0, 2) - 1;
		}
		else
		{
			cellPos.x = 25 - Utils.GetRandom(0, 4);
			cellPos.y += Utils.GetRandom(0, 2) - 1;
		}

		return cellPos;
	}

	public Vector2Int GetMoveFloorPos(int floorId)
	{
		// (-1, -1) signals that no exit cell exists toward the requested floor.
		Vector2Int defPos = new Vector2Int(-1, -1);
		Func<List<Vector2Int>, Vector2Int> getRdPos = (list) =>
		{
			if (0 < list.Count) { return list[Utils.GetRandom(0, list.Count - 1)]; }
			else { return defPos; }
		};

		List<Vector2Int> posList;
		Vector2Int dir;
		GetMoveFloorPosList(floorId, out posList, out dir);

		if (posList != null)
		{
			return getRdPos(posList);
		}
		else { return defPos; }
	}

	public void GetMoveFloorPosList(int floorId, out List<Vector2Int> list, out Vector2Int direction)
	{
		// Neighbors are checked in the order up, down, right, left, and the first whose Id matches
		// wins. With no match, the method returns a new empty list and a zero direction.
		if (_upRoom != null && _upRoom.Id == floorId)
		{
			list = _upPosList; direction = Vector2Int.up;
		}
		else if (_downRoom != null && _downRoom.Id == floorId)
		{
			list = _downPosList; direction = Vector2Int.down;
		}
		else if (_rightRoom != null && _rightRoom.Id == floorId)
		{
			list = _rightPosList; direction = Vector2Int.right;
		}
		else if (_leftRoom != null && _leftRoom.Id == floorId)
		{
			list = _leftPosList; direction = Vector2Int.left;
		}
		else
		{
			list = new List<Vector2Int>(); direction = Vector2Int.zero;
		}
	}

	public void JoinPerson(GamePerson person)
	{
		// The person is added without a duplicate check, then reparented under the person
		// container. UnjoinPerson leaves JoinedRoom and the parent as they are.
		PersonList.Add(person);

		person.JoinedRoom = this;
		person.transform.parent = PersonContainer;

		person.RegisterOrderList();
	}

	public void UnjoinPerson(GamePerson person)
	{
		PersonList.Remove(person);
		person.UnregisterOrderList();
	}

	public GameMoney CreateGold(int gold, MoneyType type, Vector2 localPos, bool isSound = true, float time = 0f)
	{
		GameMoney money = GameMoney.Create(gold, type, _moneyContainer);

		money.JoinedRoom = this;
		money.transform.localPosition = localPos;

		money.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);
		// Adding BaseOrder keeps the coin's sorting inside this floor's order block.
		money.Sorting.AddOrder(BaseOrder);

		money.RunShow(isSound, time);

		MoneyList.Add(money);

		if (!_isShowMoveContents) { money.HideContent(); }

		// The first coin sets up the looping shimmer: the value runs 0 to 2 over 4 seconds and
		// maps to a 0 to 0.6 to 0 wave. For example, 0.5 and 1.5 both give 0.3.
		if (_moneyMt == null)
		{
			SpriteRenderer rend = money.GetComponentInChildren<SpriteRenderer>();
			_moneyMt = rend.sharedMaterial;
			_moneyMt.SetFloat("_ColorRate", 0f);

			_moneyTw = DOVirtual.Float(0f, 2f, 4f, (value) =>
				{
					if (value < 1f) { _moneyMt.SetFloat("_ColorRate", value * 0.6f); }
					else { _moneyMt.SetFloat("_ColorRate", (2f - value) * 0.6f); }
				}).SetLoops(-1);
		}

		return money;
	}

	public void RestoreGolds(List<MoneyEntity> list)
	{
		// Because the try wraps the whole loop, an exception stops the coins that come after it.
		try
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Each restored coin appears after a random delay of 1.0 to 5.0 seconds.
				float time = Utils.GetRandom(10, 50) * 0.1f;

				GameDisplay disp = GetDisplay(list[i].DispId);
				GameMoney money = CreateGold(list[i].Amount, (MoneyType)list[i].Type, list[i].LocalPos, false, time);

				// disp is null for a DispId that this room does not hold; that coin joins no
				// display, and the coins after it are still restored.
				if (money != null && disp != null)
				{
					disp.JoinGold(money);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogFormat("Exception: {0}", ex.ToString());
		}
	}

	public void CatchMoney(GameMoney ctl)
	{
		Vector3 catchPos = GameReference.Instance.UI.MoneyGauge.CatchPosition;
		ctl.RunCatch(catchPos);
		// The catch animation starts before the coin leaves the room and display lists.
		EndMoney(ctl);

		// Tutorial.
		GameReference.Instance.Tutorial.UpdateTutorial(1/*MONEY*/, (bool isSuccess) =>
		{
			GameReference.Instance.Tutorial.ShowTutorial(2);
		});
	}

	public void CleanMoney(Transform targetTf, GameMoney ctl)
	{
		Vector3 catchPos = GameReference.Instance.UI.MoneyGauge.CatchPosition;
		ctl.RunCleanCatch(targetTf, catchPos);
		EndMoney(ctl);
	}

	public void FadeoutMoney(GameMoney ctl)
	{
		ctl.RunFadeout();
		EndMoney(ctl);
	}

	protected void EndMoney(GameMoney ctl)
	{
		// Removes the coin from the room list and, if it belongs to a display, from that display.
		MoneyList.Remove(ctl);

		if (ctl.JoinedDisplay != null)
		{
			ctl.JoinedDisplay.UnjoinGold(ctl);
		}
	}

	public void UpdateCleaner(bool isRelease)
	{
		DataManager dataMn = DataManager.Instance;
		CleanerData dt = null;

		// Only room Ids 1 to 6 have a cleaner mapping; any other Id returns below with no cleaner.
		switch (Id)
		{
			case 1: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_1); break;
			case 2: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_2); break;
			case 3: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_3); break;
			case 4: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_4); break;
			case 5: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_5); break;
			case 6: dt = dataMn.Museum.Current.GetCleaner(CleanerId.FLOOR_6); break;
		}

		if (dt == null || dt.Level.Value <= 0) { return; }

		// The cleaner is created only once. Later calls, even with isRelease, leave an existing
		// cleaner as it is.
		if (_cleaner == null)
		{
			// Create Dust.
			_cleaner = CreateCleaner(dt);

			if (isRelease) { _cleaner.RunShowAndClean(1f); }
			else { _cleaner.RunClean(); }
		}
	}

	protected GameCleaner CreateCleaner(CleanerData dt)
	{
		GameCleaner ctl = GameCleaner.Create(dt, _moneyContainer);

		ctl.JoinedRoom = this;
		ctl.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);
		ctl.transform.localPosition = Vector2.zero;

		// The cleaner starts at the container origin, and its tile cell is derived from that world
		// position.
		Vector2Int tilePos = Tile.WorldToTilePos(ctl.transform.position);
		ctl.UpdateTilePos(tilePos);

		return ctl;
	}

	public void UpdateTutorialBreak(int lv, bool isAnim)
	{
		_tutorialBreak.UpdateView(lv, isAnim);
	}

	public void UpdateTileView()
	{
	}

	protected ObjectRenderer CreateTile()
	{
		GameObject obj = Instantiate(_tilePrefab.gameObject);
		// New tiles are parented under the tile control.
		obj.transform.parent = _tile.transform;

		ObjectRenderer ctl = obj.GetComponent<ObjectRenderer>();
		ctl.Renderer.sortingOrder = 30001;

		return ctl;
	}

	public bool TilePartEnable { get { return _tilePartEnable; } set { _tilePartEnable = value; } }

	public void SetTilePart()
	{
		// The array is row-major, 32 cells wide, with its first row at the top. For 64 entries,
		// maxY is 1, index 0 maps to (0,1) and index 33 maps to (1,0).
		int[] tileSet = MuseumMaster.GetTileSettingArr(Id);
		int maxY = Mathf.FloorToInt(tileSet.Length / 32) - 1;
		for (int i = 0; i < tileSet.Length; i++)
		{
			// 0 is skipped and 1 marks a wall. Any other value is stored as the tile's Tag, and
			// values 6 to 9 also record the cell as an exit toward the up, down, right or left
			// neighbor.
			if (tileSet[i] == 0) { continue; }

			int x = i % 32;
			int y = maxY - Mathf.FloorToInt(i / 32);

			if (tileSet[i] == 1)
			{
				_tile.GetTile(x, y).IsWall = true;
			}
			else
			{
				GameTile tile = _tile.GetTile(x, y);
				tile.Tag = tileSet[i];

				switch (tile.Tag)
				{
					// UP.
					case 6: { _upPosList.Add(new Vector2Int(tile.x, tile.y)); }
						break;
					// DOWN.
					case 7: { _downPosList.Add(new Vector2Int(tile.x, tile.y)); }
						break;
					// RIGHT.
					case 8: { _rightPosList.Add(new Vector2Int(tile.x, tile.y)); }
						break;
					// LEFT.
					case 9: { _leftPosList.Add(new Vector2Int(tile.x, tile.y)); }
						break;
				}
			}
		}
	}

	public void RegisterTilePart()
	{
		_tile.Register(this);
	}

	public void UnregisterTilePart()
	{
		_tile.UnRegister(this);
	}

	protected void OnStandStatusUpdate(GameStand stand)
	{
		// Only the MADE status opens the release dialog. Its callback switches the museum to AUTO
		// movement with the MAKE lock and shows tab 2 when the dialog did not open.
		if (stand.Status == StandStatus.MADE)
		{
			GameDisplay disp = stand.Parent;
			GameReference.Instance.MapDialog.ShowReleaseByDispId(disp.Data.StandType, disp.Data.Id, true, false, false, false,
																 (isOpen) =>
																 {
																	 Parent.UpdateMoveType(MuseumMoveType.AUTO, MuseumMoveLock.MAKE);

																	 if (!isOpen)
																	 {
																		 GameReference.Instance.UI.ShowTab2(true);
																	 }
																 });
		}
	}
}
