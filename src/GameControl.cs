/*
 * Boots the game and holds its global pause state. Init runs in a fixed order: it loads the base
 * save data, starts sound, sets up ads, pauses everything, and for saves with at least 300 seconds
 * of play time schedules a resume; after that it sets up the web mediator and the screen layout.
 * PauseAll and ResumeAll freeze the time scale, every DOTween tween and the BGM, while PauseMuseum
 * and ResumeMuseum pause only the museum and the BGM. Each resume is guarded by its own flag, so
 * it only undoes a matching pause. The other handlers open or close dialogs through GameReference.
 */
using UnityEngine;
using System;
using Mivera;
using DG.Tweening;

[DefaultExecutionOrder(-8)]
public class GameControl : ObjectBase {

    protected bool _isPauseAll;
    protected bool _isPauseMuseum;


    public override bool Init()
    {
        if (!base.Init()) return false;

        // New DOTween tweens use unscaled time, so UI tweens keep running while PauseAll holds
        // Time.timeScale at 0.
        DOTween.defaultTimeScaleIndependent = true;

        DataManager dm = DataManager.Instance;
        dm.Load(DataType.BASE);
        // Saving is switched on only after the base data load above.
        dm.SaveEnable = true;

        SoundManager.Instance.Init(GameResourceSound.Instance.BgmEtList, GameResourceSound.Instance.SoundEtList);

        // Ad setup failures are logged and swallowed, so the rest of startup still runs.
        try {
            AdsManager.Instance.Init();
            AdsManager.Instance.Video.PreCache();
        } catch(Exception e) {
            Debug.LogFormat("Exception: {0}", e.ToString());
        }

        if(dm.Game.IsUpgrade.Value) AdsManager.Instance.ReleaseUpgrade();

        try {
            // The game starts paused, and the finally block decides about resuming even if
            // PauseAll throws.
            PauseAll();
        } catch (Exception e) {
            Debug.LogFormat("Exception: {0}", e.ToString());
        } finally {
            long playSec = dm.PlayTime.SecRaw();
            // Only saves with 300 or more seconds of play time resume on their own, 8 seconds
            // later. The delayed call is created after DOTween.PauseAll, so that pause does not
            // hold it back. With less play time the game stays paused here.
            if(300 <= playSec) {
                DOVirtual.DelayedCall(8f,()=> { ResumeAll(); });
            }
        }

        // モバイルブラウザか判定し,WebMediatorの設定を行う
        try {
            WebMediator.Install();

            FixUI fixUI = GetComponent<FixUI>();
            fixUI.Init();

            WebMediator.ScreenInfo web_si = WebMediator.GetScreenInfo();

            // スクロールエリアがある場合はstatusBarを有効にする
            var isScroll = (0f < Screen.height - (web_si.Yper + web_si.Height));
            if (isScroll) {
                OSManager.Instance.SetStatusBarEnable(true);
            }
        } catch(Exception e) {
            Debug.LogFormat("Exception: {0}", e.ToString());
        }

        return true;
    }


    /// <summary>
    /// Calls the static sprite cleanup of WorldTextPart and GameBlockPiece when this controller is
    /// destroyed.
    /// </summary>
    protected void OnDestroy() {
        WorldTextPart.DestroyAllSprites();
        GameBlockPiece.DestroyAllSprites();
    }

    // MARK: DisplayDialog

    // DisplayDialog 編集
    public void OnUpdateDisplay(int dispId) {
        MuseumData museum = DataManager.Instance.Museum.Current;
        DisplayData target = museum.GetDisplay(dispId);

        GameReference.Instance.MakeDialog.Show(target, true);
    }

    // 調査の展示物のダイアログの閉じるボタン
    public void OnResearchClose() {
        GameReference.Instance.MapDialog.Hide(true);
        GameReference.Instance.ResearchDialog.Hide(true);
        GameReference.Instance.Museum.Current.UpdateView(true);
    }

    // DisplayDialog スタンドを作る
    public void OnMakeStand(DisplayData dt) {
        GameReference.Instance.MakeDialog.Show(dt, true);
    }

    // DisplayDialog stand 作ったスタンドを作り変える
    public void OnEditStand() {
        GameReference.Instance.MakeDialog.Show(true);
    }

    // DisplayStatusDialog ステータスダイアログ
    public void OnShowStatusDialog(DisplayData dt) {
        GameReference.Instance.DisplayStatusDialog.Show(dt, true);
    }


    // MARK: pause sound

    public void PauseSounds() {
        SoundManager.Instance.PauseBgm(true);
    }
    public void ResumeSounds() {
        SoundManager.Instance.ResumeBgm(true);
    }

    public void PauseAll() {
        _isPauseAll = true;
        SoundManager.Instance.PauseBgm(false);
        Time.timeScale = 0;
        DOTween.PauseAll();

        Debug.Log("PauseAll");
    }
    public void ResumeAll() {

        // Returns early unless PauseAll has run, so a stray resume cannot reset the time scale or
        // restart tweens.
        if(!_isPauseAll) return;
        _isPauseAll = false;

        Time.timeScale = 1;
        DOTween.PlayAll();
        SoundManager.Instance.ResumeBgm(false);

        Debug.Log("ResumeAll");
    }

    public void PauseMuseum() {
        _isPauseMuseum = true;
        SoundManager.Instance.PauseBgm(false);
        GameReference.Instance.Museum.Pause();

        Debug.Log("PauseMuseum");
    }
    public void ResumeMuseum() {

        // Same guard as ResumeAll, tied only to PauseMuseum.
        if(!_isPauseMuseum) return;
        _isPauseMuseum = false;

        GameReference.Instance.Museum.Resume();
        SoundManager.Instance.ResumeBgm(false);

        Debug.Log("ResumeMuseum");
    }
}
