/// <summary>
/// Direction of the room move buttons.
/// </summary>
public enum MuseumRoomDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
