/// <summary>
/// Kind of a GameSelectButton.
/// </summary>
public enum SelectButtonType
{
    ADD,
}
