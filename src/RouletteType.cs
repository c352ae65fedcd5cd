/// <summary>
/// Why the roulette is shown.
/// </summary>
public enum RouletteType
{
    DAILY,
    REWARD,
}
