using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Project-wide extensions for transforms, renderers, lists and strings.
/// </summary>
public static class ClassEx
{
    #region Transform

    public static void LocalPositionX(this Transform self, float x)
    {
        Vector3 pos = self.localPosition;
        pos.x = x;
        self.localPosition = pos;
    }
    public static void LocalPositionY(this Transform self, float y)
    {
        Vector3 pos = self.localPosition;
        pos.y = y;
        self.localPosition = pos;
    }
    public static void LocalPositionZ(this Transform self, float z)
    {
        Vector3 pos = self.localPosition;
        pos.z = z;
        self.localPosition = pos;
    }
    /// <summary>
    /// Sets the world x; the local x follows from the parents.
    /// </summary>
    public static void PositionX(this Transform self, float x)
    {
        Vector3 pos = self.position;
        pos.x = x;
        self.position = pos;
    }
    public static void ScaleX(this Transform self, float x)
    {
        Vector3 scale = self.localScale;
        scale.x = x;
        self.localScale = scale;
    }
    public static void ScaleY(this Transform self, float y)
    {
        Vector3 scale = self.localScale;
        scale.y = y;
        self.localScale = scale;
    }
    #endregion
    #region Renderer

    /// <summary>
    /// Sets only the alpha of the colour.
    /// </summary>
    public static void Alpha(this SpriteRenderer self, float alpha)
    {
        Color clr = self.color;
        clr.a = alpha;
        self.color = clr;
    }
    public static void Alpha(this List<SpriteRenderer> self, float alpha)
    {
        for (int i = 0; i < self.Count; i++)
        {
            self[i].Alpha(alpha);
        }
    }

    /// <summary>
    /// Destroys the sprite shown (an atlas hands out a new copy on every GetSprite) and clears it.
    /// </summary>
    public static void DestroySprite(this SpriteRenderer self)
    {
        if (self == null || self.sprite == null) { return; }
        Object.Destroy(self.sprite);
        self.sprite = null;
    }
    public static void DestroySprite(this Image self)
    {
        if (self == null || self.sprite == null) { return; }
        Object.Destroy(self.sprite);
        self.sprite = null;
    }
    /// <summary>
    /// Destroys the sprites of the renderer and of every renderer below it.
    /// </summary>
    public static void DestroySprites(this ObjectRenderer self)
    {
        if (self == null) { return; }
        SpriteRenderer[] rdrArr = self.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < rdrArr.Length; i++)
        {
            rdrArr[i].DestroySprite();
        }
    }
    #endregion
    #region List

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this List<T> self)
    {
        for (int i = self.Count - 1; 0 < i; i--)
        {
            int j = Utils.GetRandom(0, i);
            T tmp = self[i];
            self[i] = self[j];
            self[j] = tmp;
        }
    }
    #endregion
    #region String

    /// <summary>
    /// The translation of the key (see Utils.Localize).
    /// </summary>
    public static string Localize(this string self)
    {
        return Utils.Localize(self);
    }
    #endregion
}
