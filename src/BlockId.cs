/// <summary>
/// Kind of a block on the dig grid.
/// </summary>
public enum BlockId
{
    NONE,
    ID_1,
    ID_2,
    ID_ROCK_1,
    ID_ROCK_2,
}
