/// <summary>
/// Animation state of a person or cleaner.
/// </summary>
public enum PersonStatus
{
    NONE,
    KEEP,
    WALK,
    REST,
    OTHER,
}
