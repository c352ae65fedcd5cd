/// <summary>
/// Content of a result box of the dig.
/// </summary>
public enum ResearchBoxType
{
    NONE,
    STANDARD,
    FOSSIL,
    PIECE,
}
