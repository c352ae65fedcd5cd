/// <summary>
/// Behaviour step of a visitor.
/// </summary>
public enum PersonPattern
{
    KEEP,
    LOST,
    WALK_DISPLAY,
    WALK_RELAY,
    RUN_DISPLAY,
    RUN_RELAY,
    STROLL,
}
