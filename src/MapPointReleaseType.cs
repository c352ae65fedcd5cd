/// <summary>
/// What opens a dig point of the world map.
/// </summary>
public enum MapPointReleaseType
{
    DISPLAY,
    FOSSIL,
    PIECE,
}
