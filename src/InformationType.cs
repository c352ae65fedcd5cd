/// <summary>
/// Badge shown on a button: none, new or update.
/// </summary>
public enum InformationType
{
    NONE,
    NEW,
    UPDATE,
}
