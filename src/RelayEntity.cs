using UnityEngine;

/// <summary>
/// A walk-to cell in front of a display stand, where one visitor stops to look. GameStand builds
/// them from StandMaster's relay tiles.
/// </summary>
public class RelayEntity
{
    public Vector2Int CellPosition;                         /* タイル座標 */
    public RelayDirection Direction;                        /* スタンドのどちら側か */
    public GameDisplay Display;                             /* 展示 */
    public bool IsPerson;                                   /* 来客が使用中 */

    /* 生成 */
    public static RelayEntity Create(Vector2Int cellPos, RelayDirection direction, GameDisplay display)
    {
        return new RelayEntity() { CellPosition = cellPos, Direction = direction, Display = display, IsPerson = false };
    }
}
