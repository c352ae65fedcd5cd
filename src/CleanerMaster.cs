/*
 * Supplies cleaner tuning values. The first SetData turns a cleaner's id and level into a gold
 * target: it takes a per-level gold base, scales it by a per-id rate and stores the result on the
 * data as a gold LevelAmount. The second SetData returns speed, clean duration and rest or loss
 * settings for a level through out parameters.
 */
using UnityEngine;

/* クリーナーマスター */
public class CleanerMaster
{
    public static void SetData(CleanerData dt, int level)
    {
        var rate = 1.0f;
        // Ids outside FLOOR_1 to FLOOR_6 keep the 1.0 rate. For example, FLOOR_3 at level 2 gives
        // floor(12000 * 2.0) = 24000 gold.
        switch ((CleanerId)dt.Id)
        {
            case CleanerId.FLOOR_1: rate = 1.0f; break;
            case CleanerId.FLOOR_2: rate = 1.5f; break;
            case CleanerId.FLOOR_3: rate = 2.0f; break;
            case CleanerId.FLOOR_4: rate = 2.5f; break;
            case CleanerId.FLOOR_5: rate = 3.0f; break;
            case CleanerId.FLOOR_6: rate = 3.5f; break;
        }
        int gold = GetGold(level, rate);
        dt.TargetAmount = LevelAmount.CreateGold(gold);
    }

    public static void SetData(int lv, out float speedRate, out float cleanDur, out bool isReturn, out int restCnt, out bool restEnable, out bool lostEnable)
    {
        restCnt = -1;
        restEnable = false;
        lostEnable = false;

        // Only levels 2 and 3 are matched, so every other level, including 0 and negatives, gets
        // the slowest default settings; isReturn is false in all three branches.
        switch (lv)
        {
            case 3:
                speedRate = 1.0f;
                cleanDur = 0.1f;
                isReturn = false;
                break;

            case 2:
                speedRate = 0.7f;
                cleanDur = 0.3f;
                isReturn = false;
                restCnt = 9;
                restEnable = true;
                break;

            default:
                speedRate = 0.5f;
                cleanDur = 0.6f;
                isReturn = false;
                restCnt = 6;
                lostEnable = true;
                break;
        }
    }

    protected static int GetGold(int level, float rate) => Mathf.FloorToInt(GetGold(level) * rate);

    protected static int GetGold(int level)
    {
        switch (level)
        {
            case 0: return 0;
            case 1: return 20000;
            case 2: return 12000;
            case 3: return 20000;
        }
        // An unlisted level is logged as an error and falls back to 99999 instead of throwing.
        Debug.LogErrorFormat("CleanerMaster: GetGold LV.({0})に対応していません。", level);
        return 99999;
    }
}
