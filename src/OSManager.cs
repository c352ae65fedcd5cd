using System;
using UnityEngine;

/// <summary>
/// Native OS bridge: alert dialogs, haptic feedback and the status bar.
/// </summary>
public class OSManager : Singleton<OSManager>
{
    /// <summary>
    /// Button the player chose in an alert.
    /// </summary>
    public enum DialogResult
    {
        YES,
        NO,
    }

    /// <summary>
    /// One-button alert; onClose gets YES when it is closed.
    /// </summary>
    public void ShowMessage(string title, string message, string okLabel, Action<DialogResult> onClose = null)
    {
        NativeDevice.ShowMessage(title, message, okLabel, () =>
        {
            if (onClose != null) { onClose(DialogResult.YES); }
        });
    }

    /// <summary>
    /// Yes/no alert; onResult gets the chosen button.
    /// </summary>
    public void ShowDialog(string title, string message, string yesLabel, string noLabel, Action<DialogResult> onResult)
    {
        NativeDevice.ShowDialog(title, message, yesLabel, noLabel, (isYes) =>
        {
            if (onResult != null) { onResult(isYes ? DialogResult.YES : DialogResult.NO); }
        });
    }

    /// <summary>
    /// Haptic feedback.
    /// </summary>
    public void RunFeedback(FeedbackType type)
    {
        NativeDevice.RunFeedback(type.ToString());
    }

    /// <summary>
    /// Shows or hides the status bar.
    /// </summary>
    public void SetStatusBarEnable(bool enable)
    {
        NativeDevice.SetStatusBarEnable(enable);
    }
}
