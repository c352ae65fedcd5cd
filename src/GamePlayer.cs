/// <summary>
/// A GamePerson subclass that adds no members of its own.
/// </summary>
public class GamePlayer : GamePerson
{
}
