/// <summary>
/// Build state of a display stand.
/// </summary>
public enum StandStatus
{
    NONE,
    NON_BUILD,
    RUBBLE,
    IS_EMPTY,
    MADE,
    COMPLETE,
}
