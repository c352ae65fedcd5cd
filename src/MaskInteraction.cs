/// <summary>
/// Mask interaction with SpriteMaskInteraction's numbers; _Parent keeps the renderer's own.
/// </summary>
public enum MaskInteraction
{
    _Parent = -1,
    None = 0,
    VisibleInsideMask = 1,
}
