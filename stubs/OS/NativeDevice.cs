// Stand-in for the device behind OSManager (native alert dialogs, haptic feedback, status bar): no
// device is here, so a dialog is recorded and answered at once with a default answer that a test
// may set (DialogAnswerYes); feedback and the status bar have nothing to act on.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Native device calls.
/// </summary>
public static class NativeDevice
{
    /// <summary>
    /// One alert that was asked.
    /// </summary>
    public class DialogRecord
    {
        public string Message;
    }

    /// <summary>
    /// Answer of a two-button dialog: true = the first (yes) button, false = the second (no).
    /// A test sets it after EngineHost.Reset, which restores true.
    /// </summary>
    public static bool DialogAnswerYes = true;

    /// <summary>Alerts asked, oldest first.</summary>
    public static List<DialogRecord> Dialogs { get; private set; }

    static NativeDevice()
    {
        Dialogs = new List<DialogRecord>();
        EngineHost.WorldReset += () =>
        {
            DialogAnswerYes = true;
            Dialogs.Clear();
        };
    }

    /// <summary>
    /// One-button alert; onClose when it is closed.
    /// </summary>
    public static void ShowMessage(string title, string message, string okLabel, Action onClose)
    {
        Record(title, message, okLabel);
        if (onClose != null) { onClose(); }
    }

    /// <summary>
    /// Two-button alert; onResult(true) for the yes button.
    /// </summary>
    public static void ShowDialog(string title, string message, string yesLabel, string noLabel, Action<bool> onResult)
    {
        bool isYes = DialogAnswerYes;
        Record(title, message, isYes ? yesLabel : noLabel);
        if (onResult != null) { onResult(isYes); }
    }

    /// <summary>
    /// Haptic feedback of the given kind.
    /// </summary>
    public static void RunFeedback(string kind)
    {
    }

    /// <summary>
    /// Shows or hides the status bar.
    /// </summary>
    public static void SetStatusBarEnable(bool enable)
    {
    }

    static void Record(string title, string message, string answer)
    {
        Dialogs.Add(new DialogRecord { Message = message });
        Debug.Log(string.Format("NativeDevice: dialog \"{0}\" \"{1}\" -> {2}", title, message, answer));
    }
}
