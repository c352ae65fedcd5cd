/// <summary>
/// Kind of cell GameMuseum.GetMoveTilePos picks.
/// </summary>
public enum MoveCellType
{
    ENTRANCE,
    MUSEUM,
    ROAD,
}
