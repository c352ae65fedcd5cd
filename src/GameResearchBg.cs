/*
 * Runs the animated backdrop of the research screen. UpdateView replaces the background and frame
 * objects with prefabs chosen by id. StartGame starts an endless dig loop for the player and for
 * each listed person: every loop plays a dig animation and then schedules its own next round after
 * a random delay. Those pending delays live in _twList and _playerTw, so ClearTw, EndGame and the
 * player fades can stop them. Init must run before StartGame or either fade, because it records
 * the player's home position.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class GameResearchBg : ObjectBase
{
  [SerializeField] protected GameObject _bgObj;
  [SerializeField] protected GameResearchFrame _frame;
  [SerializeField] protected List<GamePerson> _personList = new List<GamePerson>();
  [SerializeField] protected GamePerson _player;
  /// <summary>
  /// True from the start of FadeoutPlayer until FadeinPlayer's walk ends. While it is set,
  /// UpdateDig will not start or continue the player's loop.
  /// </summary>
  protected bool _isPlayerBusy;

  protected bool _isStart;
  /// <summary>
  /// Recorded in Init. StartGame puts the player back here, and FadeinPlayer walks to its x.
  /// </summary>
  protected  Vector2 _playerPosDef = Vector2.zero;
  protected List<Tween> _twList = new List<Tween>();
  /// <summary>
  /// Holds either the player's pending dig delay or the current walk tween, so a fade can kill
  /// whichever one is running.
  /// </summary>
  protected Tween _playerTw;

  public int BgId { get; protected set; }
  public int FrameId { get; protected set; }
  public GameResearchFrame Frame { get { return _frame; } }

  public override bool Init()
  {
    if (!base.Init()) return false;

    _playerPosDef = _player.transform.localPosition;

    return true;
  }

  public void StartGame()
  {
    // Stops loops left over from an earlier round, so a second StartGame does not run two loops
    // per person.
    ClearTw();

    _isStart = true;
    _isPlayerBusy = false;

    _playerTw.Clear(false);
    _player.Show(false);
    _player.transform.localPosition = _playerPosDef;

    _playerTw = UpdateDig(_player);

    for (int i = 0; i < _personList.Count; i++)
    {
      // UpdateDig returns null only when the loop should not run, and such results are not stored.
      var tw = UpdateDig(_personList[i]);
      if (tw != null) _twList.Add(tw);
    }
  }

  public void EndGame()
  {
    ClearTw();
    _isStart = false;
  }

  protected Tween UpdateDig(GamePerson person)
  {
    // After EndGame clears _isStart, a delay that is already firing ends its loop here instead of
    // scheduling another round.
    if (!_isStart) return null;
    if (_isPlayerBusy && person == _player) return null;

    person.AnimDig(PersonDigPattern.RANDOM);

    // Each later round's delay takes the place of the one that ran, in _playerTw or _twList, so
    // ClearTw and the player's fades always kill the pending one.
    Tween tw = null;
    // tw is declared before it is assigned so the callback can remove its own finished delay from
    // _twList. The final false keeps Time.timeScale applied, so a paused time scale also pauses
    // the loop.
    tw = DOVirtual.DelayedCall(Utils.GetRandom(2, 4), () =>
    {
      var next = UpdateDig(person);
      if (person == _player) _playerTw = next;
      else { _twList.Remove(tw); if (next != null) _twList.Add(next); }
      return;
    }, false);

    return tw;
  }

  /// <summary>
  /// Looks for background prefabs by name, for example bgId 3 gives "AreaBg3". The first prefab
  /// whose name matches is copied under this object. Its transform is reset to the local origin and
  /// unit scale.
  /// </summary>
  public void UpdateView(int bgId, int frameId)
  {
    BgId = bgId;
    FrameId = frameId;

    if (_bgObj != null)
    {
      Destroy(_bgObj);
      _bgObj = null;
    }

    var list = GameResource.Instance.ResearchBgPrefabList;
    var name = string.Format("AreaBg{0}", bgId);

    for (int i = 0; i < list.Count; i++)
    {
      var it = list[i];
      if (it.gameObject.name == name)
      {
        var obj = GameObject.Instantiate(it);
        // Setting transform.parent keeps the world position, which is why the local position and
        // scale are set afterwards.
        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        _bgObj = obj;
        break;
      }
    }

    // Every sprite in the new background, including inactive ones, moves to the "ResearchDialog"
    // sorting layer and shows only inside a sprite mask.
    var bgRdrArr = _bgObj.GetComponentsInChildren<SpriteRenderer>(true);

    for (int i = 0; i < bgRdrArr.Length; i++)
    {
      var it = bgRdrArr[i];
      it.sortingLayerName = "ResearchDialog";
      it.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    }


    if(_frame != null)
    {
      Destroy(_frame.gameObject);
      _frame = null;
    }

    var framePrefabList = GameResource.Instance.ResearchFramePrefabList;
    // The frame is matched the same way, for example frameId 2 gives "GameResearchFrame2". It is
    // placed 234 units below this object's origin.
    var frameName = string.Format("GameResearchFrame{0}", frameId);
    for (int i = 0; i < framePrefabList.Count; i++)
    {
      var it = framePrefabList[i];
      if (it.gameObject.name == frameName)
      {
        var obj = GameObject.Instantiate(it);
        obj.transform.parent = this.transform;
        obj.transform.localPosition = new Vector3(0f, -234, 0);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        _frame = obj.GetComponent<GameResearchFrame>();
        break;
      }
    }

    var frameRdrArr = _frame.GetComponentsInChildren<SpriteRenderer>(true);

    for (int i = 0; i < frameRdrArr.Length; i++)
    {
      var it = frameRdrArr[i];
      it.sortingLayerName = "ResearchDialog";
      it.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    }
  }

  /// <summary>
  /// Kills every pending person delay and the player's delay or walk. Both containers are then
  /// emptied, so a later callback cannot act on a killed tween.
  /// </summary>
  protected void ClearTw()
  {

    for (int i = 0; i < _twList.Count; i++)
    {
      _twList[i].Kill();
    }
    _twList.Clear();

    _playerTw?.Kill();
    _playerTw = null;
  }

  /// <summary>
  /// Kills the player's pending tween and walks the player left to world x -200 over 0.4 seconds.
  /// It then hides the player and calls onComplete. Setting busy keeps any later UpdateDig call
  /// from restarting the player's loop.
  /// </summary>
  public void FadeoutPlayer(System.Action onComplete = null)
  {
    _playerTw?.Kill();
    _player.UpdateDirection(PersonDirection.LEFT, PersonStatus.WALK, true, true, 1);
    // This moves in world space, while FadeinPlayer moves in local space.
    _playerTw = _player.transform.DOMoveX(-200f, 0.4f).OnComplete(() =>
      {
        _player.Hide(false);
        if (onComplete != null) onComplete();

        return;
      }).SetEase(Ease.Linear);

    _isPlayerBusy = true;
  }

  /// <summary>
  /// Shows the player at local x 200 and walks them to their recorded home x over 0.4 seconds.
  /// onComplete runs before busy is cleared, and the player's dig loop then restarts.
  /// </summary>
  public void FadeinPlayer(System.Action onComplete = null)
  {
    _playerTw?.Kill();
    _player.Show(false);
    _player.transform.LocalPositionX(200f);
    _player.UpdateDirection(PersonDirection.LEFT, PersonStatus.WALK, true, true, 1);
    _playerTw = _player.transform.DOLocalMoveX(_playerPosDef.x, 0.4f).OnComplete(() =>
      {
        if (onComplete != null) onComplete();
        _isPlayerBusy = false;

        // Stays null if EndGame ran during the walk, because _isStart is then false.
        _playerTw = UpdateDig(_player);
        return;
      }).SetEase(Ease.Linear);
  }
}
