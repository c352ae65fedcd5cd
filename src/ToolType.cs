/// <summary>
/// Tool in use on the dig grid; NONE is GameBlockGroup.OwnToolType.DEFAULT.
/// </summary>
public enum ToolType
{
    NONE,
}
