using UnityEngine;

/* プレイヤーマスター */
public class PlayerMaster
{
    /// <summary>
    /// Stamina runs from 10 at level 1 to 100 at level 30, the range PlayerData clamps it to.
    /// </summary>
    protected const int STAMINA_MIN = 10;
    protected const int STAMINA_MAX = 100;
    protected const int LEVEL_MIN = 1;
    protected const int LEVEL_MAX = 30;

    public static void SetData(PlayerData dt, int level)
    {
        // Rounded from the straight line, e.g. level 2 gives 10 + 90 / 29 = 13.
        dt.Stamina.Value = Mathf.RoundToInt(Utils.GetValueByLevel(STAMINA_MIN, STAMINA_MAX, LEVEL_MIN, LEVEL_MAX, level));
        // Priced straight from LevelMaster's gold table.
        dt.TargetAmount = LevelAmount.CreateGold(LevelMaster.GetGold(level));
    }
}
