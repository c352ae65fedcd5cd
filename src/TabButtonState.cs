/// <summary>
/// State of a tab button: in front or at the back.
/// </summary>
public enum TabButtonState
{
    BACK,
    FRONT,
}
