/// <summary>
/// Account state told by the server; INIT and DELETE have the server codes 0 and 9.
/// </summary>
public enum NetworkStatus
{
    INIT = 0,
    ACTIVE = 1,
    DELETE = 9,
}
