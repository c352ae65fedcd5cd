/*
 * Spawns animal characters from a shared prefab and gives cats their own scripted routine, while
 * other animal types fall back to the base person behavior. For a cat, RunThrough places it at the
 * left or right edge of row 14, walks it inward, relaxes it, and walks it back out before hiding
 * and removing it. RunInvate interrupts that routine with a jump, a question emote and a hop
 * toward the room before the cat exits. _lastEntranceType is written by RunThrough and read by
 * RunInvate to pick the hop side. _tw holds the relax delay, which RunInvate kills so it can react
 * at once.
 */
using UnityEngine;

using DG.Tweening;

public class GameAnimal : GamePerson
{
    [SerializeField] protected ObjectRenderer _personBackRdr = default;

    /// <summary>
    /// Side the cat last entered from. It defaults to LEFT, so a RunInvate before any RunThrough
    /// hops as if the cat came from the left.
    /// </summary>
    protected EntranceType _lastEntranceType = EntranceType.LEFT;
    
    /// <summary>
    /// Instantiates the animal prefab under parent and initializes it with the given type and id
    /// before returning the component.
    /// </summary>
    public static GameAnimal Create(PersonType type, int id, Transform parent)
    {
        GameObject gObj = Instantiate(GameResource.Instance.AnimalPrefab, parent);
        GameAnimal ctl = gObj.GetComponent<GameAnimal>();
        ctl.Init(type, id);

        return ctl;
    }

    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // Only DOG and CAT set a tap sound here; any other type keeps whatever value
        // _invateSoundType already had.
        switch (Type)
        {
            case PersonType.DOG:
                _invateSoundType = SoundType.Animal1Tap;
            break;
            case PersonType.CAT:
                _invateSoundType = SoundType.Animal2Tap;
            break;
        }

        return true;
    }

    public override void RunThrough(EntranceType type, System.Action onComplete = null)
    {
        if (Type != PersonType.CAT)
        {
            base.RunThrough(type, onComplete);
            return;
        }

        GameTileControl tileCtl = JoinedRoom.Tile;

        // Tapping is enabled only for these three entrance types; any other value leaves CanTap as
        // it was.
        if (type == EntranceType.NONE || type == EntranceType.RIGHT || type == EntranceType.LEFT)
        {
            CanTap = true;
        }

        // Last step of the walk: hide, notify the caller, then remove this animal, so onComplete
        // runs before Remove.
        System.Action<bool> compAct =   (isSuccess) =>
                                        {
                                            Hide(false);
                                            onComplete?.Invoke();
                                            
                                            Remove();
                                        };

        // NONE is turned into a random side before the side branch below.
        if (type == EntranceType.NONE)
        {
            type = Utils.GetRandomBool() ? EntranceType.LEFT : EntranceType.RIGHT;
        }

        Vector2Int startTile = Utils.GetRandomBool() ? new Vector2Int(0, 14) : new Vector2Int(31, 14);
        Vector2Int finalPos = new Vector2Int(Utils.GetRandom(12, 14), startTile.y);
        Vector2Int goalTile = startTile;

        // The side fixes the edge tile, how far inward the cat stops and the visual offset. LEFT
        // starts at tile (0,14) with offset (-5,4); any other value starts at (31,14) with offset
        // (5,4). The goal is the start tile, so the cat leaves by the edge it came in from.
        if (type == EntranceType.LEFT)
        {
            _lastEntranceType = EntranceType.LEFT;

            startTile = new Vector2Int(0, 14);
            finalPos = new Vector2Int(Utils.GetRandom(10, 12), 14);
            goalTile = startTile;

            _offsetPos = new Vector2(-5f, 4f);
        }
        else
        {
            _lastEntranceType = EntranceType.RIGHT;

            startTile = new Vector2Int(31, 14);
            finalPos = new Vector2Int(Utils.GetRandom(19, 21), 14);
            goalTile = startTile;

            _offsetPos = new Vector2(5f, 4f);
        }

        transform.localPosition = WorldToLocalPos(tileCtl.TileToWorldPos(startTile) + _offsetPos);

        _lastTilePos = startTile;

        // Walk in, rest facing down for 4 s, then walk back to the edge, where compAct hides and
        // removes the cat.
        RunMove(finalPos, false, (isSuccess) =>
        {
            RunRelax(4f, () =>
            {
                RunMove(goalTile, false, compAct);
            });
        });
    }

    public override void RunInvate()
    {
        if (Type != PersonType.CAT)
        {
            base.RunInvate();
            return;
        }

        // CanTap is cleared first, even when the reaction below is only reserved.
        CanTap = false;

        System.Action execAct = () =>
        {
            _isReserveInvite = false;
            _isInvite = true;

            GameTileControl tileCtl = JoinedRoom.Tile;
            UpdateDirection(PersonDirection.UP, PersonStatus.KEEP, false, false);

            Vector3 currentPos = transform.localPosition;
            transform
                .DOLocalJump(currentPos, 6f, 1, 0.4f)
                .SetId(ID_TWEEN);

            AnimEmote(EmoteType.QUESTION, 1.5f, 0f, () =>
            {
                Vector2Int goalTile;
                Vector2Int movePos;
                PersonDirection dr;
                // The cat hops toward the middle. From the left it walks to (12,14) and jumps to
                // (14,13) facing right. From the right it walks to (19,14) and jumps to (17,13)
                // facing left.
                if (_lastEntranceType == EntranceType.LEFT)
                {
                    goalTile = new Vector2Int(12, 14);
                    movePos = goalTile + new Vector2Int(2, -1);
                    dr = PersonDirection.RIGHT;
                }
                else
                {
                    goalTile = new Vector2Int(19, 14);
                    movePos = goalTile + new Vector2Int(-2, -1);
                    dr = PersonDirection.LEFT;
                }

                // The current tile is re-read from the world position, since the cat may have been
                // stopped partway through a move.
                _lastTilePos = tileCtl.WorldToTilePos(transform.position);
                RunMove(goalTile, false, (isSuccess1) =>
                {
                    UpdateDirection(dr, PersonStatus.KEEP, false, false);
                    RunKeep(0.4f, () =>
                    {
                        Vector2 movedPos = WorldToLocalPos(tileCtl.TileToWorldPos(movePos) + _offsetPos);
                        transform
                            .DOLocalJump(movedPos, 12f, 1, duration:0.5f)
                            .SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                _lastTilePos = movePos;

                                RunStartToExit(EntranceType.MANUAL);
                            })
                            .SetId(ID_TWEEN);
                    });
                });
            });

            OSManager.Instance.RunFeedback(FeedbackType.Light);
            SoundManager.Instance.PlaySound(_invateSoundType);
        };

        // While the relax delay is running, it is killed without firing its callback and the
        // reaction runs at once. Otherwise the first call only reserves the reaction, and a call
        // made while it is reserved runs it.
        if (_tw != null && _tw.IsPlaying())
        {
            _tw.Kill(false);
            _tw = null;

            execAct();
            return;
        }

        if (_isReserveInvite)
        {
            execAct();
        }
        else
        {
            _isReserveInvite = true;
        }
    }

    /// <summary>
    /// Faces down in REST status and keeps the delay tween in _tw, so RunInvate can detect and
    /// cancel it.
    /// </summary>
    protected void RunRelax(float duration, System.Action onComplete)
    {
        UpdateDirection(PersonDirection.DOWN, PersonStatus.REST);
        _tw = DOVirtual
            .DelayedCall(duration, () =>
            {
                onComplete?.Invoke();
            })
            .SetId(ID_TWEEN);
    }

    /// <summary>
    /// Returns true when it paused the walk with a rest or lost pause; nextAct resumes the move
    /// through OnRunMove once the pause ends. Cats always relax for 4 s, while other animals pick
    /// at random between relaxing for 3 s and keeping still for 1 s.
    /// </summary>
    protected override bool RunRestOrLost(bool isRun, System.Action<bool> onComplete)
    {
        System.Action nextAct = () =>
        {
            OnRunMove(isRun, onComplete);
        };

        bool isBrake = false;
        if (RestEnable)
        {
            if (Type == PersonType.CAT)
            {
                RunRelax(4f, nextAct);
            }
            else if (Utils.GetRandomBool())
            {
                RunRelax(3f, nextAct);
            }
            else
            {
                RunKeep(1f, nextAct);
            }
            isBrake = true;
        }
        else if (LostEnable)
        {
            RunLost(2f, nextAct);
            isBrake = true;
        }

        return isBrake;
    }

    /// <summary>
    /// The back renderer takes order and the main renderer order + 1, and order + 2 is returned as
    /// the next free value. For example, 10 gives 10 and 11 and returns 12.
    /// </summary>
    public override int SetOrder(int order)
    {
        if (JoinedRoom != null)
        {
            Sorting.AddOrder(JoinedRoom.BaseOrder);
        }
        _personBackRdr.Renderer.sortingOrder = order;
        _personRdr.Renderer.sortingOrder = order + 1;

        return order + 2;
    }
}
