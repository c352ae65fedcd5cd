/// <summary>
/// Cleaner ids; FLOOR_n is the cleaner of room n (CleanerData ids 1 to 6).
/// </summary>
public enum CleanerId
{
    FLOOR_1 = 1,
    FLOOR_2 = 2,
    FLOOR_3 = 3,
    FLOOR_4 = 4,
    FLOOR_5 = 5,
    FLOOR_6 = 6,
}
