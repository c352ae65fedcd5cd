using UnityEngine;

/* 博物館マスター */
/// <summary>
/// Museum level values, the walk tables of the rooms and of the floor map, and which partition
/// opens when.
///
/// Rooms (GameMuseumRoom.Id): 1 is the ground-floor root with the street, 2 lies right of it and
/// 3 left of it; 4 is the upper-floor root above 1, with 5 right of it and 6 left of it. Visitors
/// change floors only by the stairs between 1 and 4.
/// </summary>
public class MuseumMaster
{
    /// <summary>
    /// Visitor bonus per museum level above 1, in percent of VisitorNum.
    /// </summary>
    protected const int VISITOR_PERCENT_STEP = 5;
    /// <summary>
    /// Level prices are LevelMaster's gold table times this rate.
    /// </summary>
    protected const float GOLD_RATE = 1.5f;

    /// <summary>
    /// A room table is 32 tiles wide (GameMuseumRoom.SetTilePart) and 68 rows high; the room's
    /// GameTileControl must be at least 32 x 68.
    /// </summary>
    protected const int TILE_W = 32;
    protected const int TILE_H = 68;

    protected const int TILE_FLOOR = 0;
    protected const int TILE_WALL = 1;
    protected const int TILE_UP = 6;
    protected const int TILE_DOWN = 7;
    protected const int TILE_RIGHT = 8;
    protected const int TILE_LEFT = 9;

    /* データ設定 */
    public static void SetData(MuseumData dt, int level)
    {
        // VisitorNum.Value stays as MuseumData sets it (visitors per minute); each level above 1
        // adds 5%, so level 30 gives +145%.
        dt.VisitorNum.Percent = Mathf.Max(level - 1, 0) * VISITOR_PERCENT_STEP;
        dt.TargetAmount = LevelAmount.CreateGold(LevelMaster.GetGold(level, GOLD_RATE));
    }

    /// <summary>
    /// Room walk table, 32 wide, first row the top (y = 67). 0 floor, 1 wall, 6 to 9 the exits up,
    /// down, right and left. Every room is walled round with its hall in x 1..30, y 28..66; the
    /// stands add their own walls. Room 1 also has the street (y 6..10, the bus step at x 15..16 of
    /// y 5), the square (y 11..21), the door (x 13..18, y 22..25) and the lobby (x 6..25, y 26..27),
    /// the cells GameMuseum and GamePerson send walkers to. Stairs are at x 14..17 of the top row
    /// of the hall; side doors at y 40..42 of the outer columns.
    /// </summary>
    public static int[] GetTileSettingArr(int roomId)
    {
        int[] arr = new int[TILE_W * TILE_H];
        Fill(arr, 0, 0, TILE_W - 1, TILE_H - 1, TILE_WALL);
        Fill(arr, 1, 28, TILE_W - 2, 66, TILE_FLOOR);

        switch (roomId)
        {
            case 1:
                Fill(arr, 15, 5, 16, 5, TILE_FLOOR);
                Fill(arr, 0, 6, TILE_W - 1, 21, TILE_FLOOR);
                Fill(arr, 13, 22, 18, 25, TILE_FLOOR);
                Fill(arr, 6, 26, 25, 27, TILE_FLOOR);
                Fill(arr, 14, 66, 17, 66, TILE_UP);
                Fill(arr, TILE_W - 1, 40, TILE_W - 1, 42, TILE_RIGHT);
                Fill(arr, 0, 40, 0, 42, TILE_LEFT);
                break;
            case 2:
            case 5:
                Fill(arr, 0, 40, 0, 42, TILE_LEFT);
                break;
            case 3:
            case 6:
                Fill(arr, TILE_W - 1, 40, TILE_W - 1, 42, TILE_RIGHT);
                break;
            case 4:
                Fill(arr, 14, 66, 17, 66, TILE_DOWN);
                Fill(arr, TILE_W - 1, 40, TILE_W - 1, 42, TILE_RIGHT);
                Fill(arr, 0, 40, 0, 42, TILE_LEFT);
                break;
            // Unknown rooms keep the closed hall and are logged.
            default:
                Debug.LogErrorFormat("MuseumMaster: GetTileSettingArr ({0})に対応していません。", roomId);
                break;
        }

        return arr;
    }

    /// <summary>
    /// Floor map that visitors plan room changes on, 3 wide (GameMuseum's floor tile control must
    /// be 3 x 3), first row the top. A positive value is the id of the room at that cell, 0 a
    /// passage, -1 a wall. Rooms next to each other on the map are linked in the scene in that
    /// direction; only 1 and 4 are linked vertically.
    /// </summary>
    public static int[] GetFloorTileSettingArr()
    {
        return new int[]
        {
             6,  4,  5,
            -1,  0, -1,
             3,  1,  2,
        };
    }

    /// <summary>
    /// Opens (hides) or closes (shows) each partition of the room. A floor door opens once its
    /// target room is released; partition n of room r opens once display r*100+n is released.
    /// </summary>
    public static void SetPartition(GameMuseumRoom room)
    {
        MuseumData museum = DataManager.Instance.Museum.Current;

        for (int i = 0; i < room.PartitionList.Count; i++)
        {
            GamePartition prt = room.PartitionList[i];
            GamePartitionFloor floorPrt = prt as GamePartitionFloor;

            bool isOpen;
            if (floorPrt != null)
            {
                FloorData floor = museum.GetFloor(floorPrt.TargetFloorId);
                isOpen = floor != null && floor.IsRelease;
            }
            else
            {
                DisplayData disp = museum.GetDisplay(room.Id * 100 + prt.Id);
                isOpen = disp != null && disp.IsRelease;
            }

            if (isOpen) { prt.Hide(false); }
            else { prt.Show(false); }
        }
    }

    /// <summary>
    /// Sets value on the rectangle minX..maxX, minY..maxY (y counted from the bottom) of a room
    /// table, whose first row is the top.
    /// </summary>
    protected static void Fill(int[] arr, int minX, int minY, int maxX, int maxY, int value)
    {
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                arr[(TILE_H - 1 - y) * TILE_W + x] = value;
            }
        }
    }
}
