/*
 * Prices level-ups in gold. LevelAmount pairs a cost with its currency type and checks or spends
 * it against the player's gold held by the DataManager singleton. LevelMaster holds the
 * gold-per-level table, a rate-scaled variant of it, a gem cost equal to the level and a count
 * helper.
 */
using UnityEngine;
using System.Linq;

public struct LevelAmount
{
    /// <summary>
    /// This field is private and set only through Create, so a value made any other way keeps the
    /// enum's default type.
    /// </summary>
    LevelAmountType Type;

    public int Gold;                            /* ゴールド */

    /* 生成 */
    public static LevelAmount Create(LevelAmountType type, int gold)
    {
        return new LevelAmount() { Type = type, Gold = gold };
    }

    /* ゴールド限定クリエイト */
    public static LevelAmount CreateGold(int gold)
    {
        return Create(LevelAmountType.GOLD, gold);
    }

    /* 使用できるか */
    public bool CanUse()
    {
        DataManager dm = DataManager.Instance;

        switch (Type)
        {
            case LevelAmountType.GOLD:
                // The decision is left to GoldAmount.CanUse for this amount.
                return dm.GoldAmount.CanUse(Gold);
        }

        return true;
    }

    /* 使用する */
    public bool Use()
    {
        DataManager dm = DataManager.Instance;
        switch (Type)
        {
            case LevelAmountType.GOLD:
                return dm.GoldAmount.Use(Gold);
        }

        return true;
    }
}
public class LevelMaster
{
    /// <summary>
    /// The product is floored, so fractions are dropped. For example, level 5 at rate 1.5 gives
    /// 1400 * 1.5 = 2100, and level 3 at rate 1.25 gives 875.
    /// </summary>
    public static int GetGold(int level, float rate) => Mathf.FloorToInt(GetGold(level) * rate);

    /// <summary>
    /// Covers levels 0 to 100. Any other level, negative ones included, reaches the final return
    /// and costs 139800, the same as level 100.
    /// </summary>
    public static int GetGold(int level)
    {
        switch (level)
        {
            case 0: return 0;
            case 1: return 200;
            case 2: return 400;
            case 3: return 700;
            case 4: return 1000;
            case 5: return 1400;
            case 6: return 1800;
            case 7: return 2400;
            case 8: return 3000;
            case 9: return 3800;
            case 10: return 4800;
            case 11: return 6000;
            case 12: return 7400;
            case 13: return 9100;
            case 14: return 11100;
            case 15: return 13400;
            case 16: return 16000;
            case 17: return 19000;
            case 18: return 23000;
            case 19: return 28000;
            case 20: return 34000;
            case 21: return 40000;
            case 22: return 45000;
            case 23: return 50400;
            case 24: return 56200;
            case 25: return 62400;
            case 26: return 69000;
            case 27: return 76000;
            case 28: return 83500;
            case 29: return 91500;
            // The table rises to 100000 at level 30 and then starts again from 16500 at level 31,
            // so cost does not rise steadily across that step.
            case 30: return 100000;
            case 31: return 16500;
            case 32: return 17400;
            case 33: return 18400;
            case 34: return 19400;
            case 35: return 20400;
            case 36: return 21400;
            case 37: return 22500;
            case 38: return 23600;
            case 39: return 24700;
            case 40: return 25800;
            case 41: return 27000;
            case 42: return 28200;
            case 43: return 29400;
            case 44: return 30600;
            case 45: return 31900;
            case 46: return 33200;
            case 47: return 34500;
            case 48: return 35800;
            case 49: return 37200;
            case 50: return 38600;
            case 51: return 40000;
            case 52: return 41400;
            case 53: return 42900;
            case 54: return 44400;
            case 55: return 45900;
            case 56: return 47400;
            case 57: return 49000;
            case 58: return 50600;
            case 59: return 52200;
            case 60: return 53800;
            case 61: return 55500;
            case 62: return 57200;
            case 63: return 58900;
            case 64: return 60600;
            case 65: return 62400;
            case 66: return 64200;
            case 67: return 66000;
            case 68: return 67800;
            case 69: return 69700;
            case 70: return 71600;
            case 71: return 73500;
            case 72: return 75400;
            case 73: return 77400;
            case 74: return 79400;
            case 75: return 81400;
            case 76: return 83400;
            case 77: return 85500;
            case 78: return 87600;
            case 79: return 89700;
            case 80: return 91800;
            case 81: return 94000;
            case 82: return 96200;
            case 83: return 98400;
            case 84: return 100600;
            case 85: return 102900;
            case 86: return 105200;
            case 87: return 107500;
            case 88: return 109800;
            case 89: return 112200;
            case 90: return 114600;
            case 91: return 117000;
            case 92: return 119400;
            case 93: return 121900;
            case 94: return 124400;
            case 95: return 126900;
            case 96: return 129400;
            case 97: return 132000;
            case 98: return 134600;
            case 99: return 137200;
            case 100: return 139800;
        }
        return 139800;
    }
    /// <summary>
    /// The gem cost equals the level itself, so level 7 costs 7 gems.
    /// </summary>
    public static int GetGem(int level) => level;

    /// <summary>
    /// Subtracts one and clamps at zero: 5 gives 4, while 1, 0 and negative counts all give 0.
    /// </summary>
    public static long GetCount(long cnt) => System.Math.Max(cnt - 1L, 0);
}
