/*
 * A pathfinding cell that also carries its column and row. Create fills x, y and the wall flag,
 * and Position repackages x and y as a new vector on each read.
 */
using UnityEngine;


/// <summary>
/// 迷路 - 矩形のセルデータ
/// </summary>
public class GameTile : PathfindingCell
{
    #region MainAccessor
    public Vector2Int Position
    {
        get { return new Vector2Int(x, y); }
    }
    #endregion


    #region Main
    /// <summary>
    /// データを作成
    /// </summary>
    public static GameTile Create(int x, int y, bool isWall)
    {
        // セルを生成
        GameTile tmpCell = new GameTile
        {
            x = x,
            y = y,
            IsWall = isWall,
        };

        return tmpCell;
    }
    #endregion
}
