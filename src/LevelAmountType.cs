/// <summary>
/// Currency of a LevelAmount cost.
/// </summary>
public enum LevelAmountType
{
    GOLD,
}
