/// <summary>
/// Kind of a GamePartitionFloor; 0 is a partition that gets no floor button.
/// </summary>
public enum PartitionType
{
    VERTICAL_FLOOR = 1,
    HORIZONTAL_FLOOR = 2,
}
