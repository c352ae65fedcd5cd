/// <summary>
/// Kind of thing buried in the dig grid.
/// </summary>
public enum ResearchPartType
{
    FOSSIL,
    MONEY,
}
