/// <summary>
/// How a visitor comes into the museum.
/// </summary>
public enum EntranceType
{
    NONE,
    LEFT,
    RIGHT,
    WAY,
    BUS,
    MANUAL,
    /// <summary>
    /// From a side of the street taken at random: what the walkers read as NONE (a passer-by who
    /// can be invited, and who leaves by the other side).
    /// </summary>
    SIDE = NONE,
}
