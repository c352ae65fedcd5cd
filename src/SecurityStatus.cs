/// <summary>
/// Result of the save data check.
/// </summary>
public enum SecurityStatus
{
    TRUE,
    FALSE,
    NEW,
}
