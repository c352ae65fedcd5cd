/// <summary>
/// Special stand variant of a fossil.
/// </summary>
public enum StandKind
{
    NONE,
    MARINE,
}
