/// <summary>
/// Kind of money lying on the floor (saved as its number); COIN is the visitor's coin, MONEY.
/// </summary>
public enum MoneyType
{
    MONEY,
    MONEY_BAG,
    ITEM,
    COIN = MONEY,
}
