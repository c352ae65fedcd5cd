/// <summary>
/// State of a GameMoney coin.
/// </summary>
public enum MoneyStatus
{
    INIT,
    MOVING,
    CATCHED,
}
