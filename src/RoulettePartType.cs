/// <summary>
/// Prize of a roulette slice; the items have their ItemId numbers.
/// </summary>
public enum RoulettePartType
{
    COIN = 0,
    BUS = 1,
    DRINK = 2,
    OIL = 3,
    RADAR = 4,
}
