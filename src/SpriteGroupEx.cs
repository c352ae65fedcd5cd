/*
 * Tweens a SpriteGroup's renderers from its current Alpha; the Alpha property itself is not
 * updated.
 */
using DG.Tweening;
using UnityEngine;

public static class SpriteGroupEx
{
    #region トゥイーン　Tween

    public static Tweener DOFade(this SpriteGroup self, float endValue, float duration)
    {
        var list = self.GetRendererList();
        var tw = DOVirtual.Float(self.Alpha, endValue, duration, (value) =>
        {
            list.Alpha(value);
        });
        return tw;
    }
    #endregion
}
