/// <summary>
/// Development state of a fossil part master (no value is named by the game).
/// </summary>
public enum DevelopStatus
{
}
