/// <summary>
/// Label drawn on a money bag; 0 is the plain dollar label.
/// </summary>
public enum MoneyBagLabel
{
    DOG = 1,
    CAT = 2,
}
