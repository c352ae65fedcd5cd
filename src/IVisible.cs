/// <summary>
/// An object that can say whether it is shown (ObjectBase and its renderers implement it).
/// </summary>
public interface IVisible
{
    bool Visible { get; }
}
