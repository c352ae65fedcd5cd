/// <summary>
/// How the museum view moves.
/// </summary>
public enum MuseumMoveType
{
    AUTO,
    MANUAL,
    RUNNING,
}
