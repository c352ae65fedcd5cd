/// <summary>
/// FloorData ids of the first room of each storey (room 1 downstairs, room 4 upstairs).
/// </summary>
public enum FloorId
{
    FLOOR_1 = 1,
    FLOOR_MAIN = 4,
}
