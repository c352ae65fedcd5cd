/// <summary>
/// State of a BlockDirection cell; LOCK marks a cell of a fossil part (0 is a plain cell).
/// </summary>
public enum BlockState
{
    LOCK = 1,
}
