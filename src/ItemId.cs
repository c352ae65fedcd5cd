/// <summary>
/// Item ids (PlayerData item ids); BUS, DRINK, OIL and RADAR name SUNA, RP_1, RP_2 and RP_3.
/// </summary>
public enum ItemId
{
    NONE,
    SUNA,
    RP_1,
    RP_2,
    RP_3,
    BUS = SUNA,
    DRINK = RP_1,
    OIL = RP_2,
    RADAR = RP_3,
}
