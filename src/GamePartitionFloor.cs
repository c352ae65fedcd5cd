using UnityEngine;

/// <summary>
/// A partition that is the door to another floor (room). The select dialog puts a GameFloorButton
/// on it; the button opens the floor through its first display.
/// </summary>
public class GamePartitionFloor : GamePartition
{
    public PartitionType Type = PartitionType.VERTICAL_FLOOR;  /* 種類 */
    /// <summary>
    /// Added to this partition's local position to place its floor button.
    /// </summary>
    public Vector3 OffsetSelectPos = Vector3.zero;
    /// <summary>
    /// Id of the room (FloorData) behind the door.
    /// </summary>
    public int TargetFloorId = -1;
    /// <summary>
    /// Display that must be released before the door can be opened; below 0 for none.
    /// </summary>
    public int TargetDisplayId = -1;
}
