/// <summary>
/// Shop category; the number is the ShopControlData id.
/// </summary>
public enum ShopType
{
    USE = 1,
    PURCHASE = 2,
}
