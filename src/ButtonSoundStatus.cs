/// <summary>
/// Sound a WorldButton plays when tapped: CLICK, or BEEP while it may not be used.
/// </summary>
public enum ButtonSoundStatus
{
    CLICK,
    BEEP,
}
