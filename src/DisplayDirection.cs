/// <summary>
/// Side a display case and its fossil face.
/// </summary>
public enum DisplayDirection
{
    LEFT,
    RIGHT,
}
