/*
 * Holds fixed lookup data for displays and stands. DisplayMaster.SetData fills a DisplayData from
 * its Id. The gold comes from GetDisplayGold, which first normalizes the id through GetDisplayId,
 * while the facing comes from a raw-number lookup in _leftDrList. StandMaster fills
 * caller-supplied lists with grid offsets for a StandType: SetCleanerTileList gives two cleaner
 * tiles, and SetTileList gives wall and relay tiles whose content grows with the StandStatus. Both
 * StandMaster methods replace the ref lists only for TYPE_2, TYPE_3 and TYPE_4 and leave them as
 * passed for any other type.
 */
using System.Collections.Generic;

public class DisplayMaster
{
    /// <summary>
    /// Ids checked against the raw DisplayData.Id, so these are matched as numbers, not
    /// through GetDisplayId. Any id not listed faces RIGHT.
    /// </summary>
    protected static List<int> _leftDrList = new List<int>()
    {
        1,
        3,
        5,
        101,
        103,
        105,
        202,
        204,
        205,
        206,
        301,
        304,
        401,
        404,
        502,
        504,
        601,
        604,
    };

    /// <summary>
    /// Writes both StandAmount and Direction onto the passed object. For example, Id 5 becomes
    /// ID_105 for pricing, giving 2000 gold, and faces LEFT because 5 is in the list, while Id 2
    /// gets 200 gold and faces RIGHT.
    /// </summary>
    public static void SetData(DisplayData dt)
    {
        dt.StandAmount = LevelAmount.CreateGold(GetDisplayGold(dt.Id));

        if (_leftDrList.Contains(dt.Id))
        {
            dt.Direction = DisplayDirection.LEFT;
        }
        else
        {
            dt.Direction = DisplayDirection.RIGHT;
        }
    }

    /// <summary>
    /// Maps the short ids 1 to 6 onto ID_101 to ID_106. Every other int is cast straight to
    /// DisplayId, which C# allows even when no enum member has that value, so the result only lands
    /// on a named member when the int equals that member's numeric value.
    /// </summary>
    public static DisplayId GetDisplayId(int dispId)
    {
        switch (dispId)
        {
            case 1: return DisplayId.ID_101;
            case 2: return DisplayId.ID_102;
            case 3: return DisplayId.ID_103;
            case 4: return DisplayId.ID_104;
            case 5: return DisplayId.ID_105;
            case 6: return DisplayId.ID_106;
        }

        return (DisplayId)dispId;
    }

    /// <summary>
    /// Prices are looked up after GetDisplayId, so id 3 and any id that casts to ID_103 both cost
    /// 600. Within a hundred group the first entry is not always the cheapest: ID_201 costs 10000
    /// while ID_202 costs 6000.
    /// </summary>
    protected static int GetDisplayGold(int dispId)
    {
        switch (GetDisplayId(dispId))
        {
            case DisplayId.ID_101: return 0;
            case DisplayId.ID_102: return 200;
            case DisplayId.ID_103: return 600;
            case DisplayId.ID_104: return 1200;
            case DisplayId.ID_105: return 2000;
            case DisplayId.ID_106: return 3000;
            case DisplayId.ID_201: return 10000;
            case DisplayId.ID_202: return 6000;
            case DisplayId.ID_203: return 9000;
            case DisplayId.ID_204: return 13000;
            case DisplayId.ID_205: return 20000;
            case DisplayId.ID_206: return 30000;
            case DisplayId.ID_301: return 30000;
            case DisplayId.ID_302: return 18000;
            case DisplayId.ID_303: return 25000;
            case DisplayId.ID_304: return 36000;
            case DisplayId.ID_305: return 50000;
            case DisplayId.ID_401: return 100000;
            case DisplayId.ID_402: return 30000;
            case DisplayId.ID_403: return 41000;
            case DisplayId.ID_404: return 47000;
            case DisplayId.ID_405: return 56000;
            case DisplayId.ID_501: return 70000;
            case DisplayId.ID_502: return 42000;
            case DisplayId.ID_503: return 56000;
            case DisplayId.ID_504: return 63000;
            case DisplayId.ID_505: return 91000;
            case DisplayId.ID_601: return 90000;
            case DisplayId.ID_602: return 54000;
            case DisplayId.ID_603: return 70000;
            case DisplayId.ID_604: return 98000;
            case DisplayId.ID_605: return 110000;
        }

        // Any id with no case, including short ids above 6 and values outside the enum, logs an
        // error and returns 9999 instead of throwing, so SetData still receives a number.
        UnityEngine.Debug.LogError("GetDisplayGoldが設定されていません。");
        return 9999;
    }
}

public class StandMaster
{
    /// <summary>
    /// Assigns a new two-tile list for TYPE_2, TYPE_3 and TYPE_4. For any other type the switch
    /// matches nothing, and the caller's list is left exactly as passed. Each pair sits on row y =
    /// -4 and is the same pair that SetTileList adds to the relay tiles when the status is
    /// COMPLETE.
    /// </summary>
    public static void SetCleanerTileList(StandType type, ref List<UnityEngine.Vector2Int> tileList)
    {
        // Local shorthand that only constructs a Vector2Int, keeping the coordinate tables
        // compact.
        System.Func<int, int, UnityEngine.Vector2Int> vec = (x, y) => new UnityEngine.Vector2Int(x, y);

        switch (type)
        {
            case StandType.TYPE_2:
                {
                    tileList = new List<UnityEngine.Vector2Int>();
                    tileList.AddRange(new List<UnityEngine.Vector2Int>()
                    {
                        vec(-3, -4), vec(3, -4)
                    });
                }
                break;

            case StandType.TYPE_3:
                {
                    tileList = new List<UnityEngine.Vector2Int>();
                    tileList.AddRange(new List<UnityEngine.Vector2Int>()
                    {
                        vec(-4, -4), vec(4, -4)
                    });
                }
                break;

            // The pair (-6, -4) and (5, -4) is not a mirror image, in line with TYPE_4's wall,
            // which spans x = -7 to 6 rather than a symmetric range.
            case StandType.TYPE_4:
                {
                    tileList = new List<UnityEngine.Vector2Int>();
                    tileList.AddRange(new List<UnityEngine.Vector2Int>()
                    {
                        vec(-6, -4), vec(5, -4)
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds both lists from scratch for the three known types, so earlier contents never carry
    /// over, while unknown types leave both ref arguments untouched. NON_BUILD yields two empty
    /// lists. Any status other than NON_BUILD gets the wall block and the base relay tiles, and
    /// COMPLETE additionally appends the outer relay tiles after them.
    /// </summary>
    public static void SetTileList(StandType type, StandStatus status, ref List<UnityEngine.Vector2Int> wallTileList, ref List<UnityEngine.Vector2Int> relayTileList)
    {
        System.Func<int, int, UnityEngine.Vector2Int> vec = (x, y) => new UnityEngine.Vector2Int(x, y);

        switch (type)
        {
            case StandType.TYPE_2:
                {
                    // A built TYPE_2 stand has 31 wall tiles: a 7 by 4 block over x = -3..3 and y
                    // = 1..-2, plus three at y = -3. It has 9 base relay tiles, rising to 16 when
                    // COMPLETE.
                    wallTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-3, 1), vec(-2, 1), vec(-1, 1), vec(0, 1), vec(1, 1), vec(2, 1), vec(3, 1),
                            vec(-3, 0), vec(-2, 0), vec(-1, 0), vec(0, 0), vec(1, 0), vec(2, 0), vec(3, 0),
                            vec(-3, -1), vec(-2, -1), vec(-1, -1), vec(0, -1), vec(1, -1), vec(2, -1), vec(3, -1),
                            vec(-3, -2), vec(-2, -2), vec(-1, -2), vec(0, -2), vec(1, -2), vec(2, -2), vec(3, -2),
                        });

                        // Row y = -3 is split between the two lists: the wall keeps x = -1..1 and
                        // the relay list takes -3, -2, 2 and 3, so together they cover the full
                        // width with no tile in both.
                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-1, -3), vec(0, -3), vec(1, -3)
                        });
                    }

                    relayTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-3, -3), vec(-2, -3), vec(2, -3), vec(3, -3),
                            vec(-2, -4), vec(-1, -4), vec(0, -4), vec(1, -4), vec(2, -4),
                        });
                    }

                    // COMPLETE fills the two missing corners of row -4 at x = -3 and 3, which are
                    // the cleaner tiles from SetCleanerTileList, and adds row -5 from x = -2 to 2.
                    if (status == StandStatus.COMPLETE)
                    {
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-3, -4), vec(3, -4),
                            vec(-2, -5), vec(-1, -5), vec(0, -5), vec(1, -5), vec(2, -5),
                        });
                    }
                }
                break;

            case StandType.TYPE_3:
                {
                    // TYPE_3 uses the same layout one tile wider per side: 39 wall tiles (a 9 by 4
                    // block plus three at y = -3), 11 base relay tiles, and 22 relay tiles when
                    // COMPLETE.
                    wallTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-4, 1), vec(-3, 1), vec(-2, 1), vec(-1, 1), vec(0, 1), vec(1, 1), vec(2, 1), vec(3, 1), vec(4, 1),
                            vec(-4, 0), vec(-3, 0), vec(-2, 0), vec(-1, 0), vec(0, 0), vec(1, 0), vec(2, 0), vec(3, 0), vec(4, 0),
                            vec(-4, -1), vec(-3, -1), vec(-2, -1), vec(-1, -1), vec(0, -1), vec(1, -1), vec(2, -1), vec(3, -1), vec(4, -1),
                            vec(-4, -2), vec(-3, -2), vec(-2, -2), vec(-1, -2), vec(0, -2), vec(1, -2), vec(2, -2), vec(3, -2), vec(4, -2),
                        });

                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-1, -3), vec(0, -3), vec(1, -3)
                        });
                    }

                    relayTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-4, -3), vec(-3, -3), vec(-2, -3), vec(2, -3), vec(3, -3), vec(4, -3),
                            vec(-2, -4), vec(-1, -4), vec(0, -4), vec(1, -4), vec(2, -4),
                        });
                    }

                    if (status == StandStatus.COMPLETE)
                    {
                        // COMPLETE widens row -4 to the full x = -4..4 and adds row -5 from x = -3
                        // to 3.
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-4, -4), vec(-3, -4), vec(3, -4), vec(4, -4),
                            vec(-3, -5), vec(-2, -5), vec(-1, -5), vec(0, -5), vec(1, -5), vec(2, -5), vec(3, -5),
                        });
                    }
                }
                break;

            case StandType.TYPE_4:
                {
                    // TYPE_4 has a 14 by 5 wall block over x = -7..6 and y = 2..-2 plus four tiles
                    // at y = -3, 74 in all. It has 14 base relay tiles, or 30 when COMPLETE.
                    wallTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-7, 2), vec(-6, 2), vec(-5, 2), vec(-4, 2), vec(-3, 2), vec(-2, 2), vec(-1, 2), vec(0, 2), vec(1, 2), vec(2, 2), vec(3, 2), vec(4, 2), vec(5, 2), vec(6, 2),
                            vec(-7, 1), vec(-6, 1), vec(-5, 1), vec(-4, 1), vec(-3, 1), vec(-2, 1), vec(-1, 1), vec(0, 1), vec(1, 1), vec(2, 1), vec(3, 1), vec(4, 1), vec(5, 1), vec(6, 1),
                            vec(-7, 0), vec(-6, 0), vec(-5, 0), vec(-4, 0), vec(-3, 0), vec(-2, 0), vec(-1, 0), vec(0, 0), vec(1, 0), vec(2, 0), vec(3, 0), vec(4, 0), vec(5, 0), vec(6, 0),
                            vec(-7, -1), vec(-6, -1), vec(-5, -1), vec(-4, -1), vec(-3, -1), vec(-2, -1), vec(-1, -1), vec(0, -1), vec(1, -1), vec(2, -1), vec(3, -1), vec(4, -1), vec(5, -1), vec(6, -1),
                            vec(-7, -2), vec(-6, -2), vec(-5, -2), vec(-4, -2), vec(-3, -2), vec(-2, -2), vec(-1, -2), vec(0, -2), vec(1, -2), vec(2, -2), vec(3, -2), vec(4, -2), vec(5, -2), vec(6, -2),
                        });

                        wallTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-2, -3), vec(-1, -3), vec(0, -3), vec(1, -3)
                        });
                    }

                    relayTileList = new List<UnityEngine.Vector2Int>();
                    if (!(status == StandStatus.NON_BUILD))
                    {
                        // Rows -3 and -4 here reach only x = -6..5 across wall and relay together,
                        // one column short of the wall's span on each side.
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-6, -3), vec(-5, -3), vec(-4, -3), vec(-3, -3), vec(2, -3), vec(3, -3), vec(4, -3), vec(5, -3),
                            vec(-3, -4), vec(-2, -4), vec(-1, -4), vec(0, -4), vec(1, -4), vec(2, -4),
                        });
                    }

                    if (status == StandStatus.COMPLETE)
                    {
                        relayTileList.AddRange(new List<UnityEngine.Vector2Int>()
                        {
                            vec(-6, -4), vec(-5, -4), vec(-4, -4), vec(3, -4), vec(4, -4), vec(5, -4),
                            vec(-5, -5), vec(-4, -5), vec(-3, -5), vec(-2, -5), vec(-1, -5), vec(0, -5), vec(1, -5), vec(2, -5), vec(3, -5), vec(4, -5),
                        });
                    }
                }
                break;
        }
    }
}
