using UnityEngine;

/// <summary>
/// Short-cuts for small vectors.
/// </summary>
public static class SC
{
    /// <summary>
    /// A Vector2 with only a y part, e.g. Vec2Y(12) is (0, 12).
    /// </summary>
    public static Vector2 Vec2Y(float y)
    {
        return new Vector2(0f, y);
    }
}
