/*
 * Plays the ending cutscene as a chain of numbered steps, where each call to NextTutorial advances
 * _tutorialIdx by one and runs that step. Show resets the index and starts step 0. Later steps are
 * started by tween completion callbacks, by the delayed NextTutorial overload, or by
 * OnBalloonEvent. The balloon animation raises that event, and Init subscribes to it. Steps 1, 2
 * and 5 schedule nothing themselves, so they wait for that event. Any index past 7 restores the
 * game BGM and auto movement, then hides the dialog.
 */
using Mivera;
using UnityEngine;
using DG.Tweening;

public class GameEndingDialog: GameDialog
{
    [SerializeField]
    protected GameOpenningBalloon _balloonAnim;

    [SerializeField]
    protected GamePerson _player;

    [SerializeField]
    protected GamePerson _doctor;

    [SerializeField]
    protected ObjectRenderer _titleRdr;

    [SerializeField]
    protected ObjectRenderer _endRdr;

    [SerializeField]
    protected ObjectRenderer _continuedRdr;
    
    /// <summary>
    /// -1 means no step has run yet; NextTutorial increments before switching, so the first call
    /// runs step 0.
    /// </summary>
    protected int _tutorialIdx = -1;


    //Init
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // Subscribing here lets balloon events drive the cutscene; OnDestroy removes the same
        // handler.
        _balloonAnim.OnEvent += OnBalloonEvent;
        
        return true;
    }

    protected void OnDestroy()
    {
        _balloonAnim.OnEvent -= OnBalloonEvent;
    }

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);
        // Clears the reserved-ending flag once the ending is actually shown.
        DataManager.Instance.Game.IsReserveEnding.Value = false;
        
        // Resetting to -1 on every Show replays the cutscene from the setup step.
        _tutorialIdx = -1;
        NextTutorial();
    }
    
    public override void Hide(bool isAnim)
    {
        base.Hide(isAnim);
    }

    /// <summary>
    /// Delays the advance by the given seconds; for example, step 3 waits 2 seconds before step 4
    /// starts.
    /// </summary>
    protected void NextTutorial(float delay)
    {
        DOVirtual.DelayedCall(delay, () => NextTutorial());
    }
    
    protected void NextTutorial()
    {
        //インスタンス
        var museum = GameReference.Instance.Museum;
        var room = museum.Current;
        var player = _player;
        var doctor = _doctor;
        // This check comes before the increment, so a missing doctor leaves the step index
        // unchanged.
        if (_doctor == null) return;

        _tutorialIdx++;
        // Steps: 0 setup and walk-in, 1 explanation, 2 pose, 3 title, 4 ending gag, 5 speech
        // balloon, 6 continued title, 7 exit, then finish.
        switch (_tutorialIdx)
        {
            case 0://セットアップ
            {
                // The current BGM fades over 0.5 seconds before the ending track starts.
                SoundManager.Instance.FadeoutBgm(0.5f, () =>
                {
                    SoundManager.Instance.PlayBgm(BgmType.Ending);
                });
                // Locks movement under the TUTORIAL lock; the final step switches back to AUTO
                // under the same lock.
                museum.UpdateMoveType(MuseumMoveType.RUNNING, MuseumMoveLock.TUTORIAL);
                room.HideMoveContents(false);
                _titleRdr.Hide(false);
                _endRdr.Hide(false);
                _continuedRdr.Hide(false);
                // Step 4 slides _endRdr to x -200, so both positions are reset here for a replay.
                _endRdr.transform.localPosition = new Vector2(0f, 14f);
                _continuedRdr.transform.localPosition = new Vector2(0f, 14f);
                _balloonAnim.Hide(false);
                
                //Player
                player.Show(false);
                // The two characters start at x 200 and x -200 and walk towards x 20 and x -20.
                player.transform.localPosition = new Vector2(200f, -32f);
                
                //doctor
                doctor.Show(false);
                doctor.transform.localPosition = new Vector2(-200f, -32f);
                doctor.transform.ScaleX(1f);
                
                //動きスタート
                player.UpdateDirection(PersonDirection.LEFT, PersonStatus.WALK, true);
                doctor.UpdateDirection(PersonDirection.RIGHT, PersonStatus.WALK, true);
                // Only the player's completion advances the cutscene, 0.5 seconds later. Both
                // moves last 2 seconds, so the doctor has arrived by then too.
                player.transform.DOLocalMoveX(20f, 2f).OnComplete(() =>
                {
                    player.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false);
                    NextTutorial(0.5f);
                });
                doctor.transform.DOLocalMoveX(-20f, 2f).OnComplete(() =>
                {
                    doctor.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false);
                });
                
                break;
            }
            case 1://doc:説明
            {
                // Nothing here schedules the next step, so step 2 starts from OnBalloonEvent.
                _balloonAnim.Show(true);
                Mivera.Utils.Play(_balloonAnim.Animator, "Ending01");
                player.RunExplain();
                doctor.RunExplain();
                // Mirrors the doctor horizontally; step 0 and step 7 set the scale back to 1.
                doctor.transform.ScaleX(-1f);
                break;
            }
            case 2://両者、ドヤァ
            {
                // Step 2 also waits for a balloon event before step 3 starts.
                player.AnimSuccess();
                doctor.AnimSuccess();
                break;
            }
            case 3://背景が見える
            {
                // Step 3 advances by itself after 2 seconds while the title fades in over 1
                // second.
                _balloonAnim.Hide(true);
                _titleRdr.Show(false);
                _titleRdr.Renderer.Alpha(0f);
                _titleRdr.Renderer.DOFade(1f, 1f);
                SoundManager.Instance.PlaySound(SoundType.EndingTitle);
                NextTutorial(2f);
                break;
            }
            case 4://背景にハッピーエンド
            {
                _titleRdr.Renderer.DOFade(0f, 1f);
                _endRdr.Show(false);
                _endRdr.Renderer.Alpha(0f);
                _endRdr.Renderer.DOFade(1f, 1f);

                // The intervals sum to 10.3 seconds: 1.5+1.5+1.5+2+1.7+0.1+1+1. The last callback
                // then starts step 5.
                var seq = DOTween.Sequence();
                seq.AppendInterval(1.5f);
                seq.AppendCallback(() => 
                {
                    _player.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false);
                    _player.AnimEmote(EmoteType.SURPRISE, 1.5f);
                    // Jumps in place: the target is the current position, with height 6 and one
                    // hop over 0.3 seconds.
                    _player.transform.DOLocalJump(player.transform.localPosition, 6f, 1, 0.3f);
                    SoundManager.Instance.PlaySound(SoundType.PersonTap);
                });
                seq.AppendInterval(1.5f);
                seq.AppendCallback(() =>
                {
                    _player.AnimDiscontent();
                });
                seq.AppendInterval(1.5f);
                seq.AppendCallback(() =>
                {
                    _doctor.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false, true);
                    _doctor.AnimEmote(EmoteType.QUESTION_REVERSE, 2f);
                    SoundManager.Instance.PlaySound(SoundType.PersonTap);
                });
                seq.AppendInterval(2f);
                seq.AppendCallback(() =>
                {
                    _player.AnimEmote(EmoteType.NONE);
                    // The player dashes to (54, 3.5) in 0.2 seconds and throws on arrival.
                    _player.transform.DOLocalMove(new Vector2(54f, 3.5f), 0.2f).OnComplete(() =>
                    {
                        _player.AnimThrow();
                    });
                });
                seq.AppendInterval(1.7f);
                seq.AppendCallback(() =>
                {
                    // Slides the ending text to x -200 over 0.5 seconds, the position step 0
                    // resets.
                    _endRdr.transform.DOLocalMoveX(-200f, 0.5f);
                });
                seq.AppendInterval(0.1f);
                seq.AppendCallback(() =>
                {
                    _doctor.AnimEmote(EmoteType.SURPRISE, 1f);
                    var p_seq = DOTween.Sequence();
                    // The doctor hops to (-24, -32), pauses 0.3 seconds, then steps back to x -20.
                    // p_seq runs on its own alongside seq.
                    p_seq.Append(_doctor.transform.DOLocalJump(new Vector2(-24f, -32f), 6f, 1, 0.5f));
                    p_seq.AppendInterval(0.3f);
                    p_seq.Append(_doctor.transform.DOLocalMoveX(-20f, 0.2f));
                    SoundManager.Instance.PlaySound(SoundType.PersonTap);
                });
                seq.AppendInterval(1.0f);
                seq.AppendCallback(() =>
                {
                    // Returns the player to (20, -32), the spot where the walk-in ended.
                    _player.transform.DOLocalMove(new Vector2(20f, -32f), 0.2f);
                    _doctor.AnimPanic();
                });
                seq.AppendInterval(1.0f);
                seq.AppendCallback(() =>
                {
                    NextTutorial();
                });
                
                break;
            }
            case 5://吹き出し表示
            {
                // Step 5 has no timer; the balloon's event starts step 6.
                _endRdr.Hide(true);
                _balloonAnim.Show(true);
                Mivera.Utils.Play(_balloonAnim.Animator, "Ending02");
                _player.AnimSpeech();
                break;
            }
            case 6://続きのタイトルへ
            {
                _balloonAnim.Hide(true);
                _continuedRdr.Show(false);
                _continuedRdr.Renderer.Alpha(0f);
                _continuedRdr.Renderer.DOFade(1f, 1f);
                SoundManager.Instance.PlaySound(SoundType.EndingContinued);

                // The callbacks run at 1, 2.5 and 5.5 seconds. The continued text fades out while
                // step 7 begins.
                var seq = DOTween.Sequence();
                seq.AppendInterval(1f);
                seq.AppendCallback(() => 
                {   
                    _player.AnimEmote(EmoteType.SURPRISE, 1.5f);
                    _player.transform.DOLocalJump(player.transform.localPosition, 6f, 1, 0.3f);
                    _player.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false, true);
                    
                    _doctor.AnimEmote(EmoteType.SURPRISE, 1.5f);
                    _doctor.transform.DOLocalJump(doctor.transform.localPosition, 6f, 1, 0.3f);
                    _doctor.UpdateDirection(PersonDirection.DOWN, PersonStatus.KEEP, false, true);
                    
                    SoundManager.Instance.PlaySound(SoundType.PersonTap);
                });
                seq.AppendInterval(1.5f);
                seq.AppendCallback(() => 
                {
                    _player.AnimMap();
                    _doctor.AnimMap();
                });
                seq.AppendInterval(3f);
                seq.AppendCallback(() => 
                {
                    _continuedRdr.Renderer.DOFade(0f, 1f);
                    NextTutorial();
                });
                break;
            }
            case 7://舞台を退場
            {
                // The walk lasts 1.5 seconds, but OnComplete fires after 1.3 seconds (0.1 + 1.2),
                // so the final step starts while both are still walking off.
                var seq = DOTween.Sequence();
                seq.AppendCallback(() =>
                {
                    player.UpdateDirection(PersonDirection.RIGHT, PersonStatus.WALK, true, true);
                    doctor.UpdateDirection(PersonDirection.LEFT, PersonStatus.WALK, true, true);
                    doctor.transform.ScaleX(1f);
                });
                seq.AppendInterval(0.1f);
                seq.AppendCallback(() =>
                {
                    player.transform.DOLocalMoveX(200f, 1.5f);
                    doctor.transform.DOLocalMoveX(-200f, 1.5f);
                });
                seq.AppendInterval(1.2f);
                seq.OnComplete(() =>
                {
                    NextTutorial();
                });
                break;
            }
            // Reached by any index above 7, so extra calls after the end repeat this cleanup.
            default://におわり
            {
                SoundManager.Instance.FadeoutBgm(0.5f, () =>
                {
                    SoundManager.Instance.StopBgm();
                    SoundManager.Instance.PlayBgm(BgmType.Game);
                });
                // Releases the TUTORIAL lock taken in step 0 by switching movement back to AUTO.
                museum.UpdateMoveType(MuseumMoveType.AUTO, MuseumMoveLock.TUTORIAL);
                GameReference.Instance.UI.ShowHeader(true);
                Hide(true);
                break;
            }
        }

    }
    
    /// <summary>
    /// The tag is ignored; every balloon event advances exactly one step.
    /// </summary>
    protected void OnBalloonEvent(int tag)
    {
        NextTutorial();
    }
}
