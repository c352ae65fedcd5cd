/// <summary>
/// Content of a path search cell; None is an open cell.
/// </summary>
public enum PathfindingContent
{
    None = 0,
    Start = 1,
    Goal = 2,
    Wall = 3,
}
