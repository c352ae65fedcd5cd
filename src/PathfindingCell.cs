/// <summary>
/// One cell of a Pathfinding grid. GameTile derives from it, so a room's tile grid is passed to
/// Pathfinding as it is.
/// </summary>
public class PathfindingCell
{
    /// <summary>
    /// Steps of a cell the search has not reached. Pathfinding relaxes only to lower counts and
    /// walks back only over counts below 10000, so an unreached cell is never part of a route.
    /// </summary>
    public const int STEPS_NONE = 10000;

    public int x;                                           /* X座標 */
    public int y;                                           /* Y座標 */
    public bool IsWall;                                     /* 壁 */
    public int Tag;                                         /* タグ（出口や部屋のID） */
    public PathfindingContent ContentCode;                  /* 内容 */
    public bool IsPath;                                     /* 経路上 */
    public int Steps = STEPS_NONE;                          /* スタートからの歩数 */

    /* 生成 */
    public static PathfindingCell Create(int x, int y, bool isWall, int tag)
    {
        // A wall is closed through its content code, which is what Pathfinding tests; Start and
        // Goal are set on top of it afterwards.
        return new PathfindingCell()
        {
            x = x,
            y = y,
            IsWall = isWall,
            Tag = tag,
            ContentCode = isWall ? PathfindingContent.Wall : PathfindingContent.None,
        };
    }
}
