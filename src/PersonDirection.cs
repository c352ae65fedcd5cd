/// <summary>
/// Facing of a person, animal or cleaner sprite.
/// </summary>
public enum PersonDirection
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
