/*
 * When animated, the title renderer fades in over one second on show and out over half a second on
 * hide; otherwise it is set fully visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTitleDialog : GameDialog
{
    [SerializeField] protected ObjectRenderer _titleRdr = default;

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        if (isAnim)
        {
            _titleRdr.Renderer.Alpha(0f);
            _titleRdr.Renderer.DOFade(1f, 1f);
        }
        else
        {
            _titleRdr.Renderer.Alpha(1f);
        }
    }

    public override void Hide(bool isAnim)
    {
        if (isAnim)
        {
            // The fade is started before base.Hide, so both run together.
            _titleRdr.Renderer.DOFade(0f, 0.5f);

            base.Hide(isAnim);
        }
        else
        {
            base.Hide(isAnim);
        }
    }
}
