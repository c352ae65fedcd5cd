/// <summary>
/// Drawing mode of a world text.
/// </summary>
public enum TextType
{
    STANDARD,
    SCORE,
}
