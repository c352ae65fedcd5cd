/// <summary>
/// Screen the item buttons are shown on.
/// </summary>
public enum ItemUseType
{
    MUSEUM,
    DIG,
}
