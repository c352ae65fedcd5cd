/*
 * Runs the opening cutscene as a numbered step machine, then gates later hint markers by the saved
 * tutorial id. RunTutorial creates the doctor and resets _tutorialIdx to -1. Each NextTutorial
 * call advances the index and runs one step, and that step schedules the next call from a timer or
 * from the completion of both characters' moves. The latest tween is held in _tw so OnSkipOpening
 * can stop it, reset the scene and jump to the last step. Step 6 stores tutorial id 1; after that,
 * ShowTutorial shows only the marker matching the saved id, and UpdateTutorial advances that id.
 */
using Mivera;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアル
/// </summary>
[DefaultExecutionOrder(0)]
public class GameTutorial : ObjectBase
{
    #region protected
    /// <summary>
    /// Current opening step; it is -1 before the first NextTutorial, which increments the index
    /// before dispatching.
    /// </summary>
    protected int _tutorialIdx = -1;
    #endregion


    #region
    [SerializeField] protected ObjectRenderer _museumLightCoverRdr = null;
    [SerializeField] protected Animator _balloonAnim = null;

    [Space(10f)]
    [SerializeField] protected Animator _stand1Anim = null;

    [Space(10f)]
    [SerializeField] protected GameTutorialPoint _point1 = null;
    [SerializeField] protected GameTutorialPoint _point2 = null;
    [SerializeField] protected GameTutorialPoint _point3 = null;
    [SerializeField] protected GameTutorialPoint _point4 = null;
    [SerializeField] protected GameTutorialPoint _point5 = null;
    [SerializeField] protected GameTutorialPoint _point6 = null;
    [SerializeField] protected WorldButton _levelupBtn = null;

    protected GamePerson _doctor = null;
    /// <summary>
    /// While true, Update keeps the museum scrolled to the player. It is set at the end of step 0's
    /// delayed start and cleared when the player's first walk ends or the opening is skipped.
    /// </summary>
    protected bool _isUpdateTutorial0 = false;
    /// <summary>
    /// Latest scheduled tween of the opening. Later steps overwrite it, so only the most recent one
    /// can be cleared through it.
    /// </summary>
    protected Tween _tw = null;
    #endregion


    #region MonoBehaviour
    /// <summary>
    /// 初期化
    /// </summary>
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        // Balloon and all markers start hidden, markers without animation, until the opening or a
        // matching tutorial id shows them.
        _balloonAnim.gameObject.SetActive(false);
        HidePoint(false);

        return true;
    }
    #endregion


    #region Main
    /// <summary>
    /// 開始時のTweenクリア
    /// </summary>
    public void ClearTw()
    {
        _tw.Clear(false);
        _tw = null;
    }

    protected void Update()
    {
        if (this._isUpdateTutorial0)
        {
            var museum = GameReference.Instance.Museum;
            var player = museum.Player;
            // Offsetting the museum by the negative of the player's local y keeps the player at a
            // fixed screen height while walking.
            museum.UpdatePosition(new Vector2(0f, -player.transform.localPosition.y), true, false);
        }
    }
    /// <summary>
    /// チュートリアル0の進行
    /// 
    /// 医者登場～
    /// </summary>
    public void RunTutorial()
    {
        // 医者の作成
        _doctor = GameReference.Instance.Museum.CreateDoctor(true);

        // 指定番号からの流れで
        _tutorialIdx = -1;
        // Starting from -1 makes this first call run step 0.
        NextTutorial();
    }
    protected void NextTutorial(float delay)
    {
        // Stored in _tw so a skip can cancel the pending step.
        _tw = DOVirtual.DelayedCall(delay, () =>
        {
            NextTutorial();
        });
    }
    protected void NextTutorial()
    {
        var museum = GameReference.Instance.Museum;

        var floor = museum.Current;
        var player = museum.Player;
        var doctor = this._doctor;

        // Without a doctor from RunTutorial, no step runs and the index does not advance.
        if (doctor == null)
        {
            return;
        }

        // Increment happens before the switch, so the index names the step now running; values
        // above 6 match no case and do nothing.
        ++_tutorialIdx;

        switch (_tutorialIdx)
        {
            case 0:
                {
                    // cnt is shared by both move callbacks, and checkAct advances only once both
                    // have reported, one second later. Example: the player arrives, so cnt is 1
                    // and nothing happens; the doctor arrives, so cnt is 2 and the next step is
                    // scheduled. isSuccess is not consulted, so a failed move still counts.
                    int cnt = 0;
                    System.Action checkAct = () =>
                    {
                        // プレイヤーと医者の移動が完了
                        if (2 <= cnt)
                        {
                            NextTutorial(1f);
                        }
                    };

                    GameReference.Instance.UI.HideHeader(false);

                    // 自由行動OFF
                    museum.UpdateMoveType(MuseumMoveType.RUNNING, MuseumMoveLock.NONE);
                    // Both characters start hidden. After 1.3 seconds the cover fades, the opening
                    // music starts, and both appear and walk to row 28.
                    player.Hide(false);
                    doctor.Hide(false);

                    // うとうとイベント
                    this._tw = DOVirtual.DelayedCall(1.3f, () =>
                    {
                        // 表示
                        GameReference.Instance.UI.FadeoutCover(1f);
                        // うとうと
                        SoundManager.Instance.PlayBgm(BgmType.Openning);
                        Mivera.Utils.Play(_stand1Anim, "Stand1_2_1");
                        // 配置
                        player.Show(false);
                        doctor.Show(false);

                        // 移動
                        player.RunMove(new Vector2Int(17, 28), false, (bool isSuccess) =>
                        {
                            // 下向き
                            player.UpdateDirection(PersonDirection.DOWN);

                            // カウント
                            ++cnt;
                            checkAct();
                            _isUpdateTutorial0 = false;
                        });
                        doctor.RunMove(new Vector2Int(14, 28), false, (bool isSuccess) =>
                        {
                            // 下向き
                            doctor.UpdateDirection(PersonDirection.DOWN);
                            // 向き変更
                            doctor.transform.ScaleX(-1);

                            // カウント
                            ++cnt;
                            checkAct();
                        });

                        // 扉を開く
                        _tw = DOVirtual.DelayedCall(6f, () =>
                        {
                            // 扉を開く
                            museum.RunDoorOpen(true);
                            // SE
                            SoundManager.Instance.PlaySound(SoundType.DoorOpen, false);

                            // スキップボタン表示
                            GameReference.Instance.UI.ShowTutorialBtn(true);
                        });

                        // By now _tw holds the six-second door call, replacing the already fired
                        // 1.3-second one. A skip during the walk therefore cancels the door
                        // opening and the skip button, which otherwise appears six seconds in.
                        // This first scroll aligns the view before Update follows the player each
                        // frame.
                        var pos = new Vector2(0, -player.transform.localPosition.y);
                        museum.UpdatePosition(pos, true, false);

                        _isUpdateTutorial0 = true;
                    });
                }
                break;

            case 1:
                {
                    _balloonAnim.gameObject.SetActive(true);

                    // 開始演出
                    Mivera.Utils.Play(_balloonAnim, "Opening01");

                    // セリフ
                    player.RunExplain();
                    doctor.RunExplain();
                    // 反転
                    doctor.transform.ScaleX(-1);

                    // The explanation balloon plays for 16 seconds, then both characters face down
                    // and the next step follows one second later.
                    _tw = DOVirtual.DelayedCall(16f, () =>
                    {
                        _balloonAnim.gameObject.SetActive(false);

                        // 向き
                        player.UpdateDirection(PersonDirection.DOWN);
                        doctor.UpdateDirection(PersonDirection.DOWN);

                        NextTutorial(1f);
                    });
                }
                break;

            case 2:
                {
                    // Same two-callback counter as step 0: the step ends one second after both
                    // walks along row 28 finish.
                    int cnt = 0;
                    System.Action checkAct = () =>
                    {
                        // プレイヤーと医者の移動が完了
                        if (2 <= cnt)
                        {
                            NextTutorial(1f);
                        }
                    };

                    // 移動
                    player.RunMove(new Vector2Int(22, 28), true, (bool isSuccess) =>
                    {
                        // 下向き
                        player.UpdateDirection(PersonDirection.DOWN);

                        // カウント
                        ++cnt;
                        checkAct();
                    });
                    doctor.RunMove(new Vector2Int(18, 28), true, (bool isSuccess) =>
                    {
                        // 下向き
                        doctor.UpdateDirection(PersonDirection.DOWN);

                        // カウント
                        ++cnt;
                        checkAct();
                    });

                    // 向き変更
                    doctor.transform.ScaleX(1f);
                }
                break;

            case 3:
                {
                    // 右向き
                    player.RunWork();
                    player.transform.ScaleX(-1);
                    // 照明設置
                    SoundManager.Instance.PlaySound(SoundType.StandDrill, true);

                    doctor.RunWork();
                    SoundManager.Instance.PlaySound(SoundType.StandHammer, true);

                    // With four loops, the callback runs four times, one second apart, negating
                    // each character's x scale so they turn back and forth while the drill and
                    // hammer sounds loop. OnComplete then lights the floor, stops both looping
                    // sounds, plays the success animations and continues two seconds later.
                    _tw = DOVirtual.DelayedCall(1f, () =>
                    {
                        player.transform.ScaleX(-player.transform.localScale.x);
                        doctor.transform.ScaleX(-doctor.transform.localScale.x);
                    })
                    .SetLoops(4)
                    .OnComplete(() =>
                    {
                        // 照明オン
                        floor.UpdateTutorialBreak(2, true);

                        // 照明設置
                        // 準備
                        SoundManager.Instance.StopSound(SoundType.StandDrill);
                        SoundManager.Instance.StopSound(SoundType.StandHammer);

                        Mivera.Utils.Play(_stand1Anim, "Stand1_2_2");

                        // 成功
                        player.AnimSuccess();
                        // Player is set back to scale 1 explicitly instead of relying on the flip
                        // count.
                        player.transform.ScaleX(1);

                        doctor.AnimSuccess();

                        NextTutorial(2f);
                    });
                }
                break;

            case 4:
                {
                    // Same counter again. The doctor starts walking a third of a second after the
                    // player, and both stop one row higher, at row 27.
                    int cnt = 0;
                    System.Action checkAct = () =>
                    {
                        // プレイヤーと医者の移動が完了
                        if (2 <= cnt)
                        {
                            NextTutorial(1f);
                        }
                    };

                    doctor.UpdateDirection(PersonDirection.DOWN);
                    // 向き変更
                    doctor.transform.ScaleX(1f);

                    // 呼び出しで移動
                    player.RunMove(new Vector2Int(17, 27), true, (bool isSuccess) =>
                    {
                        // 下向き
                        player.UpdateDirection(PersonDirection.DOWN);

                        // カウント
                        ++cnt;
                        checkAct();
                    });

                    _tw = DOVirtual.DelayedCall(0.33333334f, () =>
                    {
                        doctor.RunMove(new Vector2Int(14, 27), true, (bool isSuccess) =>
                        {
                            // 下向き
                            doctor.UpdateDirection(PersonDirection.DOWN);

                            // カウント
                            ++cnt;
                            checkAct();
                        });
                    });
                }
                break;

            case 5:
                {
                    // スキップボタンを非表示
                    GameReference.Instance.UI.HideTutorialBtn(true);

                    // The museum slides to local y 120 over two seconds before the title appears.
                    // The characters are then tinted white and moved to the Dialog sorting layer
                    // without masking, so they draw on the title's layer.
                    this._tw = museum.transform.DOLocalMoveY(120f, 2f).OnComplete(()=> 
                    {
                        // タイトルを表示
                        GameReference.Instance.TitleDialog.Show(true);
                        SoundManager.Instance.PlaySound(SoundType.Title, false);

                        // 色と表示順を設定
                        player.PersonRenderer.Renderer.color = Color.white;
                        doctor.PersonRenderer.Renderer.color = Color.white;
                        player.Sorting.UpdateLayer(SortingLayerName.Dialog, MaskInteraction.None);
                        doctor.Sorting.UpdateLayer(SortingLayerName.Dialog, MaskInteraction.None);

                        // 掘る
                        player.AnimDig(PersonDigPattern.RANDOM);
                        doctor.AnimDig(PersonDigPattern.RANDOM);

                        // One dig right away plus six looped digs one second apart, then step 6
                        // runs with no extra delay.
                        _tw = DOVirtual.DelayedCall(1f, () =>
                        {
                            player.AnimDig(PersonDigPattern.RANDOM);
                            doctor.AnimDig(PersonDigPattern.RANDOM);
                        })
                        .SetLoops(6)
                        .OnComplete(() =>
                        {
                            NextTutorial();
                        });
                    });
                }
                break;

            case 6:
                {
                    // タイトルを閉じる
                    GameReference.Instance.TitleDialog.Hide(true);

                    // 自由行動ON
                    museum.UpdateMoveType(MuseumMoveType.AUTO, MuseumMoveLock.NONE);
                    // 中心に移動
                    museum.UpdateCenterPosition(true, 2f);
                    player.RunAuto();

                    // 医者が金貨を落とす
                    doctor.transform.ScaleX(-1);
                    doctor.RunExplain();
                    var pos = doctor.transform.localPosition + new Vector3(16f, 12f);
                    // A money bag worth 1000 is dropped at an offset of (16,12) from the doctor;
                    // its position later places the first marker.
                    var goldCtl = GameReference.Instance.Museum.Root.CreateGold(1000, MoneyType.MONEY_BAG, pos, true, 0f);

                    // Saving tutorial id 1 marks the opening finished, and from then on
                    // OnSkipOpening returns early.
                    DataManager.Instance.Game.TutorialId.Value = 1;
                    DataManager.Instance.Save(DataType.BASE);

                    // Half a second in, the characters return to the Default layer, visible only
                    // inside the mask, undoing the title-time layering.
                    _tw = DOVirtual.DelayedCall(0.5f, () =>
                    {
                        // 表示
                        player.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);
                        doctor.Sorting.UpdateLayer(SortingLayerName.Default, MaskInteraction.VisibleInsideMask);
                    });

                    // This two-second call is not stored in _tw, so ClearTw does not reach it.
                    DOVirtual.DelayedCall(2f, () =>
                    {
                        // 退室
                        doctor.transform.ScaleX(1f);
                        doctor.RunExit(() =>
                        {
                        });

                        // 楽しいという吹き出し卵を設置
                        _point1.transform.position = goldCtl.transform.position + new Vector3(0f, 24f);
                        // The first marker sits 24 units above the bag; this call passes the id
                        // check because 1 was saved above.
                        ShowTutorial(1);
                    });

                    // 開幕フェード
                    SoundManager.Instance.FadeoutBgm(0.5f, () =>
                    {
                        // ゲームBGM再生
                        SoundManager.Instance.PlayBgm(BgmType.Game);

                        // HPバーを表示
                        GameReference.Instance.UI.ShowHeader(true);
                    });
                }
                break;
        }
    }

    /// <summary>
    /// チュートリアルを表示
    /// </summary>
    public void ShowTutorial(int tutorialId)
    {
        // Only the marker for the currently saved id is shown, so calls for earlier or later ids
        // do nothing; ids outside 1 to 7 match no case.
        var data = DataManager.Instance;

        // 進行ID
        if (data.Game.TutorialId.Value != tutorialId)
        {
            return;
        }

        switch (tutorialId)
        {
            case 1: _point1.Show(true); break;
            case 2:
                _point2.Show(true);
                // 子グッズ
                GameReference.Instance.UI.ShowTab2(true);
                // SNSシェア
                GameReference.Instance.UI.ShowShare(true);
                break;

            case 3: _point3.Show(true); break;
            case 4: _point4.Show(true); break;
            case 5: _point5.Show(true); break;
            case 6: _point6.Show(true); break;

            // Step 7 has no marker; it flags the level-up button as new, which HidePoint clears
            // again.
            case 7:
                _levelupBtn.UpdateInfo(InformationType.NEW);
                break;
        }
    }
    /// <summary>
    /// チュートリアルを更新
    /// </summary>
    public void UpdateTutorial(int tutorialId, System.Action<bool> onComplete = null)
    {
        // A mismatched id reports false and leaves the saved id alone, so only the current step
        // can advance, and only by one. On a match, the id is incremented, every marker is hidden
        // with animation, and the callback gets true.
        var data = DataManager.Instance;

        // 進行ID
        if (data.Game.TutorialId.Value != tutorialId)
        {
            onComplete?.Invoke(false);
            return;
        }

        // 進行
        ++data.Game.TutorialId.Value;

        // 更新時にポイントを非表示
        HidePoint(true);

        // 成功
        onComplete?.Invoke(true);
    }
    /// <summary>
    /// ポイントを非表示
    /// </summary>
    protected void HidePoint(bool isAnim)
    {
        // Hides all six markers and resets the level-up button's info. Used at Init without
        // animation and on each advance with animation.
        this._point1.Hide(isAnim);
        this._point2.Hide(isAnim);
        this._point3.Hide(isAnim);
        this._point4.Hide(isAnim);
        this._point5.Hide(isAnim);
        this._point6.Hide(isAnim);

        this._levelupBtn.UpdateInfo(InformationType.NONE);
    }

    /// <summary>
    /// オープニングをスキップします。
    /// </summary>
    public void OnSkipOpening()
    {
        var data = DataManager.Instance;
        // Skipping is allowed only before step 6 saves id 1 and while the opening is at step 5 or
        // earlier.
        if (0 < data.Game.TutorialId.Value)
        {
            return;
        }

        if (5 < _tutorialIdx)
        {
            return;
        }

        // リソース
        var museum = GameReference.Instance.Museum;
        var player = museum.Player;
        var doctor = this._doctor;
        if (doctor == null)
        {
            return;
        }

        // 現在の演出中の挙動をクリア
        this.ClearTw();

        // The pending step tween is cleared first so it cannot advance the opening during the
        // reset. All resetting then happens under the half-second fade-in so the jump is hidden,
        // while the skip button is hidden immediately below, before the fade ends.
        GameReference.Instance.UI.FadeinCover(0.5f, () =>
        {
            this._isUpdateTutorial0 = false;

            // 自動開閉OFF
            museum.RunDoorOpen(false);

            // うとうとを消す
            _balloonAnim.gameObject.SetActive(false);

            // 照明ON
            // 照明をブレーク
            museum.Root.UpdateTutorialBreak(2, false);

            // レノベーション演出を強制リセット
            SoundManager.Instance.StopSound(SoundType.StandDrill);
            SoundManager.Instance.StopSound(SoundType.StandHammer);

            Mivera.Utils.Play(_stand1Anim, "Stand1_2_2");

            // タイトルを終了
            GameReference.Instance.TitleDialog.Hide(true);
            SoundManager.Instance.StopSound(SoundType.Title);


            // 開始座標に戻す 正確には計算すれば直で移動できるのだが簡易的に直接指定で
            // ドクター
            doctor.ClearTw();
            // Both characters are placed directly on the step 4 destinations, (14,27) and (17,27),
            // facing down with scale 1, instead of walking there.
            doctor.UpdateTilePos(new Vector2Int(14, 27));
            doctor.UpdateDirection(PersonDirection.DOWN);
            doctor.transform.ScaleX(1);
            // プレイヤー
            player.ClearTw();
            player.UpdateTilePos(new Vector2Int(17, 27));
            player.UpdateDirection(PersonDirection.DOWN);
            player.transform.ScaleX(1);

            GameReference.Instance.UI.FadeoutCover(0.5f, () =>
            {
                // Setting 5 makes NextTutorial's ++ run step 6, so a skip passes the title and
                // ends the opening with the doctor's gold bag.
                _tutorialIdx = 5;
                NextTutorial();
            });
        });
        // スキップボタン
        GameReference.Instance.UI.HideTutorialBtn(true);

        Debug.Log($"オープニングのスキップが実行されました。");
    }
    #endregion // Main
}
