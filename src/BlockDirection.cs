/// <summary>
/// A node of a shape on the staggered dig grid: this cell plus optional neighbour nodes, each of
/// which may carry neighbours of its own. Tool patterns give each node the damage it deals;
/// fossil part shapes (FossilPartMaster.GetDirection) mark their cells LOCK.
/// </summary>
public class BlockDirection
{
    public BlockDirection T;                                /* 上（2段上） */
    public BlockDirection B;                                /* 下（2段下） */
    public BlockDirection TR;                               /* 右上 */
    public BlockDirection BR;                               /* 右下 */
    public BlockDirection TL;                               /* 左上 */
    public BlockDirection BL;                               /* 左下 */

    public int Damage;                                      /* このセルへのダメージ */
    public BlockState State;                                /* セルの状態 */

    /* 生成（ダメージ無し） */
    public static BlockDirection Create()
    {
        return Create(0);
    }

    /* 生成 */
    public static BlockDirection Create(int damage)
    {
        return new BlockDirection() { Damage = damage };
    }

    /* 生成（パーツ形状用） */
    public static BlockDirection Create(BlockState state)
    {
        return new BlockDirection() { State = state };
    }
}
