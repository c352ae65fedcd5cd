using UnityEngine;

/* 道具マスター */
public class ToolMaster
{
    /// <summary>
    /// Level prices are LevelMaster's gold table times this rate.
    /// </summary>
    protected const float GOLD_RATE = 1.25f;

    /// <summary>
    /// The drilling machine (oil item, GameBlockGroup.OwnToolType.MACHINE_1); it starts at column 0
    /// of the tapped row and crushes the whole row, at no stamina.
    /// </summary>
    protected const int MACHINE_1_ID = 10001;
    // Enough to crush the hardest block (ROCK_2, 20 life).
    protected const int MACHINE_DMG = 20;
    // Blocks in the widest row (13 wide).
    protected const int ROW_LENGTH_MAX = 7;

    /// <summary>
    /// Each step right is TR then BR (back on the row); the step cell is only passed through.
    /// </summary>
    protected static void SetMachineData(ToolData dt)
    {
        BlockDirection dir = BlockDirection.Create(MACHINE_DMG);
        BlockDirection node = dir;
        for (int i = 1; i < ROW_LENGTH_MAX; i++)
        {
            node.TR = BlockDirection.Create(0);
            node.TR.BR = BlockDirection.Create(MACHINE_DMG);
            node = node.TR.BR;
        }
        dt.Direction = dir;
        dt.Cost = 0;
    }

    /// <summary>
    /// Fills the dig pattern of the tool at this level. Every tool id but the machine shares the
    /// table; the id only names the pattern sprites. A tap costs 1 stamina.
    /// </summary>
    public static void SetData(ToolData dt, int id, int level)
    {
        if (id == MACHINE_1_ID)
        {
            SetMachineData(dt);
            return;
        }

        int centerDmg, ring1Dmg, ring2Dmg;
        GetDamage(level, out centerDmg, out ring1Dmg, out ring2Dmg);

        dt.Direction = GetDirection(centerDmg, ring1Dmg, ring2Dmg);
        dt.Cost = 1;
        // Pattern 1 hits the tapped cell, 2 adds its six neighbours, 3 the twelve cells beyond.
        dt.ImgPattern = (0 < ring2Dmg) ? 3 : (0 < ring1Dmg) ? 2 : 1;
        dt.ImgPatternDamageList.Clear();
        dt.ImgPatternDamageList.AddRange(new int[] { centerDmg, ring1Dmg, ring2Dmg });
        dt.TargetAmount = LevelAmount.CreateGold(LevelMaster.GetGold(level, GOLD_RATE));
    }

    /// <summary>
    /// Damage to the tapped cell, its ring of six and the ring of twelve beyond. A normal block has
    /// 5 life, a hard block 15, rocks 10 and 20.
    /// </summary>
    protected static void GetDamage(int level, out int centerDmg, out int ring1Dmg, out int ring2Dmg)
    {
        switch (level)
        {
            case 2: centerDmg = 6; ring1Dmg = 0; ring2Dmg = 0; break;
            case 3: centerDmg = 8; ring1Dmg = 0; ring2Dmg = 0; break;
            case 4: centerDmg = 5; ring1Dmg = 2; ring2Dmg = 0; break;
            case 5: centerDmg = 6; ring1Dmg = 3; ring2Dmg = 0; break;
            case 6: centerDmg = 8; ring1Dmg = 3; ring2Dmg = 0; break;
            case 7: centerDmg = 10; ring1Dmg = 4; ring2Dmg = 0; break;
            case 8: centerDmg = 10; ring1Dmg = 5; ring2Dmg = 0; break;
            case 9: centerDmg = 8; ring1Dmg = 4; ring2Dmg = 2; break;
            case 10: centerDmg = 10; ring1Dmg = 5; ring2Dmg = 2; break;
            case 11: centerDmg = 12; ring1Dmg = 6; ring2Dmg = 3; break;
            case 12: centerDmg = 14; ring1Dmg = 7; ring2Dmg = 3; break;
            case 13: centerDmg = 16; ring1Dmg = 8; ring2Dmg = 4; break;
            case 14: centerDmg = 20; ring1Dmg = 10; ring2Dmg = 5; break;
            // Level 1, and levels outside 1 to 14, break one normal block per tap.
            default: centerDmg = 5; ring1Dmg = 0; ring2Dmg = 0; break;
        }
    }

    /// <summary>
    /// Builds the pattern tree: the ring of six hangs off the root, and each of those carries the
    /// cell straight beyond it and the next one clockwise, which covers the ring of twelve once.
    /// </summary>
    protected static BlockDirection GetDirection(int centerDmg, int ring1Dmg, int ring2Dmg)
    {
        BlockDirection dir = BlockDirection.Create(centerDmg);
        if (ring1Dmg <= 0)
        {
            return dir;
        }

        dir.T = BlockDirection.Create(ring1Dmg);
        dir.TR = BlockDirection.Create(ring1Dmg);
        dir.BR = BlockDirection.Create(ring1Dmg);
        dir.B = BlockDirection.Create(ring1Dmg);
        dir.BL = BlockDirection.Create(ring1Dmg);
        dir.TL = BlockDirection.Create(ring1Dmg);
        if (ring2Dmg <= 0)
        {
            return dir;
        }

        dir.T.T = BlockDirection.Create(ring2Dmg);
        dir.T.TR = BlockDirection.Create(ring2Dmg);
        dir.TR.TR = BlockDirection.Create(ring2Dmg);
        dir.TR.BR = BlockDirection.Create(ring2Dmg);
        dir.BR.BR = BlockDirection.Create(ring2Dmg);
        dir.BR.B = BlockDirection.Create(ring2Dmg);
        dir.B.B = BlockDirection.Create(ring2Dmg);
        dir.B.BL = BlockDirection.Create(ring2Dmg);
        dir.BL.BL = BlockDirection.Create(ring2Dmg);
        dir.BL.TL = BlockDirection.Create(ring2Dmg);
        dir.TL.TL = BlockDirection.Create(ring2Dmg);
        dir.TL.T = BlockDirection.Create(ring2Dmg);

        return dir;
    }
}
