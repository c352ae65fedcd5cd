/// <summary>
/// Drawn state of a WorldButton: its up or its down sprite.
/// </summary>
public enum ButtonStatus
{
    UP,
    DOWN,
}
