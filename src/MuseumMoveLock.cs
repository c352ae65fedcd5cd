/// <summary>
/// Why moving around the museum is locked.
/// </summary>
public enum MuseumMoveLock
{
    NONE,
    BUS,
    MAKE,
    TUTORIAL,
}
