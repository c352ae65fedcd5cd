/// <summary>
/// Side of a display's relay point.
/// </summary>
public enum RelayDirection
{
    LEFT,
    RIGHT,
}
