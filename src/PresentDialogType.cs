/// <summary>
/// Variant of the present (info) dialog.
/// </summary>
public enum PresentDialogType
{
    FIRST,
    STARTER,
}
