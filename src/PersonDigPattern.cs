/// <summary>
/// Dig animation of a person.
/// </summary>
public enum PersonDigPattern
{
    NONE,
    LEFT,
    RIGHT,
    RANDOM,
}
