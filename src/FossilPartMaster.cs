/*
 * Describes one serializable part of a fossil (id, rarity, display status, position and block
 * pattern) with a reference back to the FossilMaster that owns it. Instances come from Create,
 * which sets only Id and Parent; the other fields keep their initializers until they are assigned
 * or deserialized. GetDirection is static and separate from any instance: it expands a
 * BlockPattern into a tree of BlockDirection nodes. The tree starts from a locked root and adds
 * locked neighbours under T, B, TL, TR, BL and BR, and some patterns chain a second node onto a
 * neighbour.
 */
using UnityEngine;

/* 化石頭部パーツ情報[System.Serializableで表示] */
[System.Serializable]
public class FossilPartMaster
{
    public int Id;                                          /* Id */
    public int Rare;                                        /* レア */

    /// <summary>
    /// Space adds a 10-pixel gap above this field in the Unity inspector.
    /// </summary>
    [Space(10.0f)]
    public DevelopStatus DevelopStatus;                     /* 表示 */

    /// <summary>
    /// Defaults to the origin until a value is assigned or deserialized.
    /// </summary>
    public Vector3 Position                                 /* 位置 */
        = Vector3.zero;
    /// <summary>
    /// The default PATTERN_11 maps in GetDirection to a lone root node with no neighbours.
    /// </summary>
    public BlockPattern Pattern                             /* 配置ブロックパターン */
        = BlockPattern.PATTERN_11;

    /// <summary>
    /// Because the constructor is protected, code outside subclasses must go through Create.
    /// </summary>
    protected FossilPartMaster() { }                        /* コンストラクタ */

    /// <summary>
    /// Set by Create from its parent argument; it is a plain property, so the field serializer does
    /// not store it.
    /// </summary>
    public FossilMaster Parent { set; get; }                /* 親の参照 */

    /* 生成 */
    public static FossilPartMaster Create(int id, FossilMaster parent)
    {
        // Id and Parent are the only values set here; Rare, DevelopStatus, Position and Pattern
        // keep their field defaults.
        return new FossilPartMaster() { Id = id, Parent = parent };
    }

    /* ブロックパターンから方向情報を取得 */
    public static BlockDirection GetDirection(BlockPattern ptn)
    {
        // Every call builds fresh nodes, so callers never share a tree, and the root itself is
        // always locked whatever the pattern.
        BlockDirection dir = BlockDirection.Create(BlockState.LOCK);
        // In every listed case, the first digit of the pattern name equals the number of locked
        // nodes created, root included. PATTERN_41 adds B, BR and BL to the root for four, and
        // PATTERN_91 adds six neighbours plus two chained nodes for nine. Patterns with no case
        // here fall through and return only the root.
        switch (ptn)
        {
            // The single-node pattern: nothing is added to the root.
            case BlockPattern.PATTERN_11:
                break;

            case BlockPattern.PATTERN_21:
                dir.B = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_22:
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_23:
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            // From here on, the second digit only tells apart different arrangements with the same
            // node count. For example, PATTERN_31 places T and B in a straight line, and
            // PATTERN_32 places TL and BR.
            case BlockPattern.PATTERN_31:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.B = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_32:
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_33:
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_34:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_35:
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_36:
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_37:
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_38:
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_39:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_41:
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_42:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_43:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_44:
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_45:
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_51:
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_52:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_53:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_54:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_55:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                break;

            // PATTERN_59 is the only five-node shape with a chain; it reaches two steps along BL
            // instead of adding a fourth neighbour to the root.
            case BlockPattern.PATTERN_59:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                // This assigns through the BL node created two lines above, so it has to come
                // after that line. Placing it earlier would mean writing into a node that has not
                // been created yet.
                dir.BL.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_61:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            case BlockPattern.PATTERN_71:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            // Seven nodes in total: the root, four direct neighbours (B, TR, BR, BL), then TR hung
            // off BR and BL hung off BL.
            case BlockPattern.PATTERN_72:
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                // Both chained nodes depend on BR and BL already being set by the lines above.
                dir.BR.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BL.BL = BlockDirection.Create(BlockState.LOCK);
                break;

            // The largest shape here: all six neighbours of the root, plus TR and BR chained from
            // the BR node, for nine nodes.
            case BlockPattern.PATTERN_91:
                dir.T = BlockDirection.Create(BlockState.LOCK);
                dir.B = BlockDirection.Create(BlockState.LOCK);
                dir.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR = BlockDirection.Create(BlockState.LOCK);
                dir.TL = BlockDirection.Create(BlockState.LOCK);
                dir.BL = BlockDirection.Create(BlockState.LOCK);
                // Both nested writes go through the BR node assigned three lines earlier, so that
                // line has to run first.
                dir.BR.TR = BlockDirection.Create(BlockState.LOCK);
                dir.BR.BR = BlockDirection.Create(BlockState.LOCK);
                break;
        }

        // The caller receives the root, and every other node is reached from it through the
        // direction fields.
        return dir;
    }
}
