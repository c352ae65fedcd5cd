/// <summary>
/// Shop item ids (the ShopData id, e.g. 101; no value is named by the game).
/// </summary>
public enum ShopId
{
}
