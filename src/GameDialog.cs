/*
 * Base for modal dialogs that keeps a shared stack of open dialogs for the back button and reports
 * show and hide completion through static callbacks. Show pushes the dialog onto BackBtnList, Hide
 * removes it, and BackBtnHide closes whichever dialog was pushed last. With animation, the
 * completion callbacks and the base Hide run after ShowDuration or HideDuration through a delayed
 * call held in _dialogTw; without animation they run at once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDialog : ObjectBase
{
    [Space(10)]
    public static Action<GameDialog> OnShowComplete = null;
    public static Action<GameDialog> OnHideComplete;

    public static List<GameDialog> BackBtnList { get; protected set; }

    protected Cover _cover;
    private Tween _dialogTw;

    public float ShowDuration = 0.7f;
    public float HideDuration = 0.35f;

    public bool BackBtnEnable = true;
    public bool IsBackBtnTarget = true;

    public override bool Init()
    {
        if (!base.Init()) { return false; }

        // Each dialog's Init assigns a new empty shared list, replacing any list an earlier dialog
        // created.
        BackBtnList = new List<GameDialog>();

        var pos = this.transform.position;
        pos.x = 0;
        pos.y = 0;
        this.transform.localPosition = pos;
        Hide(false);

        _cover = GetComponentInChildren<Cover>();

        return true;
    }

    public override void Show(bool isAnim)
    {
        _dialogTw.Clear();
        base.Show(isAnim);

        if (IsBackBtnTarget && !BackBtnList.Contains(this)) { BackBtnList.Add(this); }
        if (_cover != null)
        {
            _cover.ShowDuration = ShowDuration;
            _cover.Show(isAnim);
        }

        if (isAnim)
        {
            _dialogTw = DOVirtual.DelayedCall(ShowDuration, () =>
            {
                if (OnShowComplete != null) { OnShowComplete(this); }
            });
            SoundManager.Instance.PlaySound(SoundType.DialogOpen);
        }
        else
        {
            if (OnShowComplete != null) { OnShowComplete(this); }
        }
        DebugBackBtnList("Show: ");
    }

    public override void Hide(bool isAnim)
    {
        _dialogTw.Clear();
        // Visible drops at once while base.Hide waits for the delay, so BackBtnHide sees a closing
        // dialog as already hidden.
        Visible = false;
        // cnt is the number of entries removed; OnHideComplete fires only when this dialog was on
        // the stack, so hiding a dialog that is not on it raises no callback.
        int cnt = (IsBackBtnTarget) ? BackBtnList.RemoveAll(dialog => dialog == this) : 0;
        if (_cover != null) { _cover.Hide(isAnim); }

        if (isAnim)
        {
            _dialogTw = DOVirtual.DelayedCall(HideDuration, () =>
            {
                base.Hide(isAnim);
                if (0 < cnt && OnHideComplete != null) { OnHideComplete(this); }
            });
            SoundManager.Instance.PlaySound(SoundType.DialogClose);
        }
        else
        {
            base.Hide(isAnim);
            if (0 < cnt && OnHideComplete != null) { OnHideComplete(this); }
        }
        DebugBackBtnList("Hide: ");
    }

    public static bool BackBtnHide(bool isAnim = true)
    {
        if (0 < GameDialog.BackBtnList.Count)
        {
            GameDialog dialog = GameDialog.BackBtnList[GameDialog.BackBtnList.Count - 1];
            if (dialog.BackBtnEnable)
            {
                // An invisible top entry still returns true, taking the back press without hiding
                // anything.
                if (dialog.Visible) { dialog.Hide(isAnim); return true; }
                else { return true; }
            }
            else { return false; }
        }
        else { return false; }
    }

    protected void DebugBackBtnList(string addStr)
    {
    }
}
