/// <summary>
/// Rubble state of a museum part: before or after it is cleared.
/// </summary>
public enum MuseumBreakStatus
{
    BEFORE,
    AFTER,
}
