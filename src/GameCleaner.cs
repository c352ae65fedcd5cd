/*
 * Moves a cleaner through its joined room, walking between released displays and picking up nearby
 * money. RunShowAndClean drops it into view, then RunClean registers it for depth ordering and
 * starts two loops. CatchMoney re-arms itself every _cleanDur seconds. OnRunClean picks a display
 * and chains RunMove calls whose completions call OnRunClean again. OnRunMove steps one path tile
 * per tween and inserts rest or look-around breaks using settings from CleanerMaster. Data.Level
 * is rechecked at every step, and a change restarts planning with the new settings.
 */
using Mivera;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCleaner : ObjectBase, IMuseumOrder
{
    public static string ID_TWEEN = "Cleaner";

    [Space(10)]
    [SerializeField]
    protected SortingLayerControl _sorting;
    [SerializeField]
    protected Animator _animator;
    [SerializeField]
    protected GameLight _light;
    /// <summary>
    /// The tile last reached, which is both the pathfinding start and the reference for choosing
    /// display tiles.
    /// </summary>
    protected Vector2Int _lastTilePos = Vector2Int.zero;
    protected Pathfinding _finding;
    protected int _findingIdx = -1;
    /// <summary>
    /// The room tile UpdateId seen when _finding was last initialised, so a mismatch triggers a
    /// rebuild.
    /// </summary>
    protected int _tileUpdateId = -1;
    protected Vector2 _offsetPos = Vector2.zero;
    /// <summary>
    /// Counts steps until the next rest or look-around break, and it is only used when _restCntMax
    /// is above 0.
    /// </summary>
    protected int _restCnt = -1;
    protected int _restCntMax = -1;

    public bool LostEnable;
    public bool RestEnable;
    protected bool _isReturn = false;
    protected float _speedRate = 1;
    protected float _cleanDur = 1;
    public PersonStatus _status = PersonStatus.NONE;
    public PersonDirection _direction = PersonDirection.NONE;
    protected bool _isMove = false;
    protected DG.Tweening.Tween _tw;

    protected List<GameDisplay> _dispList = new List<GameDisplay>();
    /// <summary>
    /// Starts at -1 so that the first OnRunClean, which finds an empty list, builds it and lands on
    /// index 0.
    /// </summary>
    protected int _dispIdx = -1;

    protected DG.Tweening.Tween _checkTw;

    protected List<SpriteRenderer> _rdrList = new List<SpriteRenderer>();

    private bool _orderEnable = true;

    public int Id => Data.Id;
    public int Level { get; protected set; }
    public GameMuseumRoom JoinedRoom { get; set; }
    public SortingLayerControl Sorting { get => _sorting; }
    public CleanerData Data { get; protected set; }
    public static GameCleaner Create(CleanerData dt, Transform parent)
    {
        GameObject obj = UnityEngine.Object.Instantiate(GameResource.Instance.CleanerPrefab, parent);

        GameCleaner comp = obj.GetComponent<GameCleaner>();

        // Data is assigned before Init so that Id and Data.Level are readable from the start.
        comp.Data = dt;
        comp.Init();
        return comp;
    }
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        Level = 0;
        _rdrList.AddRange(GetComponentsInChildren<SpriteRenderer>());
        return true;
    }
    protected void OnDestroy()
    {
        _checkTw.Clear();
        _checkTw = null;
    }
    public override void Remove()
    {
        UnregisterOrderList();
        base.Remove();
    }
    public void HideContent()
    {
        for (int i = 0; i < _rdrList.Count; i++)
        {
            _rdrList[i].enabled = false;
        }
    }
    public void RestoreContent()
    {
        for (int i = 0; i < _rdrList.Count; i++)
        {
            _rdrList[i].enabled = true;
        }
        // Forced so the walk animation replays even when direction and status are unchanged, since
        // the animator may have been stopped while hidden.
        UpdateDirection(_direction, _status, true);
    }
    public void ClearTw()
    {
        _tw.Clear();
        _tw = null;

        _checkTw.Clear();
        _checkTw = null;
    }
    /// <summary>
    /// Checks a point 18 units ahead in the facing direction and collects at most one tappable
    /// money within 36 units of it per poll.
    /// </summary>
    protected void CatchMoney()
    {
        if(_isMove)
        {
            Vector2 targetPos = transform.localPosition;
            switch (_direction)
            {
                case PersonDirection.UP:
                    targetPos.y += 18;
                    break;
                case PersonDirection.DOWN:
                    targetPos.y += -18;
                    break;
                case PersonDirection.RIGHT:
                    targetPos.x += 18;
                    break;
                case PersonDirection.LEFT:
                    targetPos.x += -18;
                    break;
            }

            int moneyCnt = JoinedRoom.MoneyList.Count;
            for (int i = 0; i < moneyCnt; i++)
            {
                GameMoney gMoney = JoinedRoom.MoneyList[i];
                if (gMoney.CanTap)
                {
                    if (Vector2.Distance(targetPos, gMoney.transform.localPosition) <= 36)
                    {
                        JoinedRoom.CleanMoney(transform, gMoney);
                        break;
                    }
                }
            }
        }
        // Re-arms on every call, moving or not, so polling continues until ClearTw drops the
        // handle.
        _checkTw = DOVirtual.DelayedCall(_cleanDur, () =>
        {
            CatchMoney();
        }, false).SetId(ID_TWEEN);
    }
    public void RunShowAndClean(float delay)
    {
        Hide(false);
        Sorting.InitList(false);
        DOVirtual.DelayedCall(delay, () =>
        {
            Show(false);

            // BaseOrder + 8000 places the cleaner above other room content while it drops in.
            Sorting.AddOrder(JoinedRoom.BaseOrder + 8000);

            float dur = 2;
            Vector2 pos = transform.localPosition;
            // Starts 12 units above its spot and descends over 2 s, and the light is hidden 0.3 s
            // before landing.
            transform.LocalPositionY(pos.y + 12);
            transform.DOLocalMoveY(pos.y, dur).OnComplete(() =>
            {
                RunClean();
            });

            _light.Show(true);
            DOVirtual.DelayedCall(dur - 0.3f, () =>
            {
                _light.Hide(true);
            }, false);


        }, true);
    }
    public void RunClean()
    {
        RegisterOrderList();
        // ClearTw runs before CatchMoney, so the handle to any earlier polling call is released
        // before a new chain starts.
        ClearTw();
        OnRunClean();
        CatchMoney();
    }
    protected void OnRunClean()
    {
        bool isForceRefresh = false;
        int dataLevel = this.Data.Level.Value;
        if (Level != dataLevel)
        {
            Level = dataLevel;
            // Fills speed, clean interval, return flag, break interval and the rest and lost flags
            // for the new level, and the break countdown restarts.
            CleanerMaster.SetData(Level, out _speedRate, out _cleanDur, out _isReturn, out _restCntMax, out RestEnable, out LostEnable);
            _restCnt = _restCntMax;

            isForceRefresh = true;
        }

        // At level 3 and above the list is rebuilt on every visit, so the gold-based order stays
        // current.
        if (3 <= Level)
        {
            isForceRefresh = true;
        }

        _dispIdx += 1;
        // With 4 released displays at level 1, _dispIdx runs 0 to 3, and the next call reaches 4,
        // which rebuilds and reshuffles the list.
        if (_dispList.Count <= _dispIdx || isForceRefresh)
        {
            _dispIdx = 0;
            _dispList.Clear();
            for (int i = 0; i < JoinedRoom.DisplayList.Count; i++)
            {
                GameDisplay display = JoinedRoom.DisplayList[i];
                if (display.Data.IsRelease)
                {
                    _dispList.Add(display);
                }
            }

            if (3 <= Level)
            {
                _dispList.Sort((GameDisplay a, GameDisplay b) =>
                {
                    // Sorts by descending gold count, and the difference of two ints passes
                    // through CeilToInt unchanged.
                    return Mathf.CeilToInt(b.GoldList.Count - a.GoldList.Count);
                });
            }
            else
            {
                if (2 <= Level)
                {
                    _dispList.Sort((GameDisplay a, GameDisplay b) =>
                    {
                        // Level 2 visits displays by descending world y.
                        return b.transform.position.y.CompareTo(a.transform.position.y);
                    });
                }
                else
                {
                    _dispList.Shuffle();
                }

            }
        }

        // The display picks the start and end tiles of its cleaning pass relative to the cleaner's
        // current tile.
        _dispList[_dispIdx].GetCleanerTilePos(_lastTilePos, out Vector2Int startTilePos, out Vector2Int endTilePos);

        // With _isReturn set the path is start, end, start, otherwise start then end. Success
        // flags are ignored, so a failed path just moves on to the next display.
        if (_isReturn)
        {
            RunMove(startTilePos, false, (bool isSuccess) =>
            {
                RunMove(endTilePos, false, (bool isSuccess2) =>
                {
                    RunMove(startTilePos, false, (bool isSuccess3) =>
                    {
                        OnRunClean();
                    });
                });
            });
        }
        else
        {
            RunMove(startTilePos, false, (bool isSuccess) =>
            {
                RunMove(endTilePos, false, (bool isSuccess2) =>
                {
                    OnRunClean();
                });
            });
        }
    }
    /// <summary>
    /// Vertical upward motion wins over horizontal, so (1, 1) gives UP and (-1, -1) gives LEFT.
    /// Zero motion keeps the current facing.
    /// </summary>
    protected PersonDirection GetDirection(Vector2Int startPos, Vector2Int endPos)
    {
        Vector2Int dst = endPos - startPos;
        PersonDirection direction = PersonDirection.DOWN;
        if (0 < dst.y)
        {
            direction = PersonDirection.UP;
        }
        else if (0 < dst.x)
        {
            direction = PersonDirection.RIGHT;
        }
        else if (dst.x < 0)
        {
            direction = PersonDirection.LEFT;
        }
        else if (dst.y < 0)
        {
            direction = PersonDirection.DOWN;
        }
        else
        {
            direction = this._direction;
        }

        return direction;
    }
    public void UpdateDirection(PersonDirection direction, PersonStatus status, bool isForce = false)
    {
        if (isForce == false)
        {
            if (_direction == direction
                && _status == status)
            {
                return;
            }
        }

        // While hidden, the animator is stopped but the direction and status are still recorded,
        // so RestoreContent can replay them.
        if (Visible == false)
        {
            _animator.Stop();
        }
        else
        {
            float speed = (_speedRate * 1);
            string animName = GetAnimName(direction, status);
            _animator.Play(animName, speed);
        }

        _direction = direction;
        _status = status;
    }
    /// <summary>
    /// Status does not affect the name, so UP gives "CleanerBack" and DOWN or NONE give
    /// "CleanerFront".
    /// </summary>
    protected string GetAnimName(PersonDirection direction, PersonStatus status)
    {
        string animDir = string.Empty;
        switch (direction)
        {
            case PersonDirection.LEFT:
                animDir = "Left";
                break;
            case PersonDirection.RIGHT:
                animDir = "Right";
                break;
            case PersonDirection.UP:
                animDir = "Back";
                break;
            default:
                animDir = "Front";
                break;
        }

        return string.Format("{0}{1}", "Cleaner", animDir);
    }
    /// <summary>
    /// Seconds per tile, 0.5 / _speedRate, so a rate of 2 gives 0.25 s.
    /// </summary>
    protected float GetSpeed()
    {
        float speed = 0.5f;
        speed = speed / _speedRate;
        return speed;
    }
    protected Vector3 WorldToLocalPos(Vector3 worldPos)
    {
        Vector3 localPos = transform.parent.InverseTransformPoint(worldPos);
        return localPos;
    }

    public void UpdateTilePos(Vector2Int tilePos)
    {
        var tile = JoinedRoom.Tile;
        transform.position = tile.TileToWorldPos(tilePos) + _offsetPos;
        _lastTilePos = tilePos;
    }
    protected void RunKeep(float duration, Action onComplete)
    {
        UpdateDirection(_direction, PersonStatus.KEEP);
        _tw = DOVirtual.DelayedCall(duration, () =>
        {
            if (onComplete != null) onComplete();

        }, false).SetId(ID_TWEEN);

        _isMove = false;
    }
    /// <summary>
    /// Looks left and right twice in 0.5 s steps for 2 s in total, then resumes through onComplete.
    /// </summary>
    protected void RunLost(Action onComplete)
    {
        Sequence seq = DOTween.Sequence().SetId(ID_TWEEN);
        seq.Append(DOVirtual.DelayedCall(0.5f, () =>
        {
            UpdateDirection(PersonDirection.LEFT, PersonStatus.KEEP);
        }, false));
        seq.Append(DOVirtual.DelayedCall(0.5f, () =>
        {
            UpdateDirection(PersonDirection.RIGHT, PersonStatus.KEEP);
        }, false));
        seq.Append(DOVirtual.DelayedCall(0.5f, () =>
        {
            UpdateDirection(PersonDirection.LEFT, PersonStatus.KEEP);
        }, false));
        seq.Append(DOVirtual.DelayedCall(0.5f, () =>
        {
            UpdateDirection(PersonDirection.RIGHT, PersonStatus.KEEP);
        }, false));
        seq.OnComplete(() =>
        {
            if (onComplete != null) onComplete();
        });

        _tw = seq;
        _isMove = false;
    }

    public void RunMove(Vector2Int goalTile, bool isRun, Action<bool> onComplete)
    {
        var tile = JoinedRoom.Tile;
        Vector2Int startTilePos = _lastTilePos;

        if (_finding == null)
        {
            // The pathfinder is created once and only re-initialised when the room's tile map
            // UpdateId changes.
            _finding = Pathfinding.Create().Init(tile.TileList);
            _tileUpdateId = tile.UpdateId;
        }
        else if (_tileUpdateId != tile.UpdateId)
        {
            _finding.Init(tile.TileList);
            _tileUpdateId = tile.UpdateId;
        }
        bool isFind = _finding.StartFinding(startTilePos, goalTile);
        if (isFind)
        {
            _isMove = true;
            // OnRunMove increments before reading, so the first route entry it examines is
            // Route[1].
            _findingIdx = 0;
            OnRunMove(isRun, onComplete);
        }
        else
        {
            if (onComplete != null) onComplete(false);
        }
    }
    protected void OnRunMove(bool isRun, Action<bool> onComplete)
    {
        var tile = JoinedRoom.Tile;

        Action runAct = () =>
        {
            OnRunMove(isRun, onComplete);
        };

        // A level change abandons the current walk without calling onComplete and replans from
        // OnRunClean.
        if (Level != this.Data.Level.Value)
        {
            OnRunClean();
            return;
        }

        if (0 < _restCntMax)
        {
            // With _restCntMax at 5, the count runs 4, 3, 2, 1 over four tile steps and the fifth
            // call takes a break. The break's callback re-enters here and starts the count again
            // from 4.
            _restCnt--;
            if (_restCnt <= 0)
            {
                _restCnt = _restCntMax;

                if (RestEnable)
                {
                    RunKeep(1, runAct);
                }
                else if (LostEnable)
                {
                    RunLost(runAct);
                }
                return;
            }
        }

        //次のタイルを探す
        _findingIdx += 1;
        _isMove = true;
        if (_finding.Route.Count <= _findingIdx)
        {
            //目的のタイルに到着。
            if (onComplete != null) onComplete(true);
            return;
        }

        // Route entries marked Start are skipped without a tween.
        if (_finding.Route[_findingIdx].ContentCode == PathfindingContent.Start)
        {
            //スタートだった。待って次。
            runAct();
            return;
        }

        Vector2Int tilePos = new Vector2Int(_finding.Route[_findingIdx].x, _finding.Route[_findingIdx].y);
        Vector2 dstPos = WorldToLocalPos(tile.TileToWorldPos(tilePos) + _offsetPos);

        float speed = GetSpeed();
        _tw = transform.DOLocalMove(dstPos, speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            // _lastTilePos only changes when the tween completes, so an interrupted step leaves
            // the previous tile.
            _lastTilePos = tilePos;
            runAct();

        }).SetId(ID_TWEEN);
        // Facing comes from the tile the cleaner is actually on to the next tile, and isRun
        // doubles as the force flag for UpdateDirection.
        Vector2Int startTilePos = JoinedRoom.Tile.WorldToTilePos(transform.position);
        var direction = GetDirection(startTilePos, tilePos);
        UpdateDirection(direction, PersonStatus.WALK, isRun);
    }
    /// <summary>
    /// Depth ordering uses world y rounded to an integer.
    /// </summary>
    public int OrderValue { get => Mathf.RoundToInt(transform.position.y); }
    public int InstanceId { get => gameObject.GetInstanceID(); }
    public bool OrderEnable { get => _orderEnable; set => _orderEnable = value; }

    public virtual int SetOrder(int order)
    {
        Sorting.AddOrder(order);
        // Reserves four order slots for this cleaner and returns the next free value.
        return order + 4;
    }

    public void RegisterOrderList()
    {
        if (JoinedRoom != null)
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
}
