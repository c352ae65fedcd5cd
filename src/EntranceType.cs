/// <summary>
/// How a visitor comes into the museum.
/// </summary>
public enum EntranceType
{
    NONE,
    LEFT,
    RIGHT,
    SIDE,
    WAY,
    BUS,
    MANUAL,
}
