// Stand-in for the device behind OSManager (native alert dialogs, haptic feedback, status bar): no
// device is here, so a dialog is recorded and answered at once with a default answer that a test
// may set (DialogAnswerYes), feedback and status bar requests are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Native device calls.
/// </summary>
public static class NativeDevice
{
    /// <summary>
    /// One alert that was asked: its texts, its button labels and the button index answered.
    /// </summary>
    public class DialogRecord
    {
        public string Title;
        public string Message;
        public string[] Buttons;
        public int Answer;
    }

    /// <summary>
    /// Answer of a two-button dialog: true = the first (yes) button, false = the second (no).
    /// A test sets it after EngineHost.Reset, which restores true.
    /// </summary>
    public static bool DialogAnswerYes = true;

    /// <summary>Alerts asked, oldest first.</summary>
    public static List<DialogRecord> Dialogs { get; private set; }

    /// <summary>Haptic feedback requested, oldest first.</summary>
    public static List<string> Feedbacks { get; private set; }

    /// <summary>Last status bar state asked for.</summary>
    public static bool IsStatusBarEnable { get; private set; }

    static NativeDevice()
    {
        Dialogs = new List<DialogRecord>();
        Feedbacks = new List<string>();
        EngineHost.WorldReset += () =>
        {
            DialogAnswerYes = true;
            Dialogs.Clear();
            Feedbacks.Clear();
            IsStatusBarEnable = false;
        };
    }

    /// <summary>
    /// One-button alert; onClose when it is closed.
    /// </summary>
    public static void ShowMessage(string title, string message, string okLabel, Action onClose)
    {
        Record(title, message, new string[] { okLabel }, 0);
        if (onClose != null) { onClose(); }
    }

    /// <summary>
    /// Two-button alert; onResult(true) for the yes button.
    /// </summary>
    public static void ShowDialog(string title, string message, string yesLabel, string noLabel, Action<bool> onResult)
    {
        bool isYes = DialogAnswerYes;
        Record(title, message, new string[] { yesLabel, noLabel }, isYes ? 0 : 1);
        if (onResult != null) { onResult(isYes); }
    }

    /// <summary>
    /// Haptic feedback of the given kind.
    /// </summary>
    public static void RunFeedback(string kind)
    {
        Feedbacks.Add(kind);
    }

    /// <summary>
    /// Shows or hides the status bar.
    /// </summary>
    public static void SetStatusBarEnable(bool enable)
    {
        IsStatusBarEnable = enable;
    }

    static void Record(string title, string message, string[] buttons, int answer)
    {
        Dialogs.Add(new DialogRecord { Title = title, Message = message, Buttons = buttons, Answer = answer });
        Debug.Log(string.Format("NativeDevice: dialog \"{0}\" \"{1}\" -> {2}", title, message, buttons[answer]));
    }
}
