/// <summary>
/// Mode of a dig-screen fossil: being dug or shown released.
/// </summary>
public enum ResearchFossilStatus
{
    DIG,
    RELEASE,
}
