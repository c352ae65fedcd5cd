/// <summary>
/// Compass step of the path search.
/// </summary>
public enum Direction
{
    N,
    E,
    S,
    W,
}
