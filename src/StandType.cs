/// <summary>
/// Stand size; TYPE_n = n as in fossil ids and sprite names, TYPE_ALL is no filter.
/// </summary>
public enum StandType
{
    TYPE_ALL = 0,
    TYPE_1 = 1,
    TYPE_2 = 2,
    TYPE_3 = 3,
    TYPE_4 = 4,
}
