/*
 * Drives the bus that pulls into and out of the stop. RunFadein slides it from x 176 to -30 while
 * playing the run, stop and door-open animations with matching sounds. RunFadeout closes the
 * doors, drives it to -320, then parks it hidden back at 176. Init hides it at once through a
 * non-animated fade-out. The animated paths call onComplete only when their sequence ends, and the
 * instant paths call it right away.
 */
using Mivera;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameBus : ObjectBase
{
    [SerializeField]
    protected Animator _anim;
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        RunFadeout(false, null);
        return true;
    }
    public void RunFadein(bool isAnim, System.Action onComplete)
    {
        Show(false);

        if (isAnim)
        {
            transform.LocalPositionX(176);

            // Sharing the GamePerson.ID_TWEEN id means anything that kills tweens by that id also
            // stops the bus.
            Sequence seq = DOTween.Sequence().SetId(GamePerson.ID_TWEEN);
            seq.Append(transform.DOLocalMoveX(-30, 3).SetEase(Ease.OutQuart));
            seq.AppendCallback(() =>
            {
                _anim.Play("BusStop", 1f);
                SoundManager.Instance.StopSound(SoundType.BusMove);
                SoundManager.Instance.PlaySound(SoundType.BusStop);
            });
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                _anim.Play("BusDoorOpen", 1f);
                SoundManager.Instance.PlaySound(SoundType.BusOpen);
            });
            seq.AppendInterval(1.2f);
            seq.OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            });

            // The run animation and the looping move sound start while the sequence is only being
            // built, and the first callback replaces them once the 3 s drive ends.
            _anim.Play("BusRun", 1f);
            SoundManager.Instance.PlaySound(SoundType.BusMove, true);
        }
        else
        {
            transform.LocalPositionX(-30);
            _anim.Play("BusDoorOpen", 1f);
            if (onComplete != null) onComplete();
        }
    }
    public void RunFadeout(bool isAnim, System.Action onComplete)
    {
        if (isAnim)
        {
            _anim.Play("BusDoorClose", 1f);
            SoundManager.Instance.PlaySound(SoundType.BusOpen);

            Sequence seq = DOTween.Sequence().SetId(GamePerson.ID_TWEEN);
            seq.AppendInterval(1.5f);
            seq.AppendCallback(() =>
            {
                _anim.Play("BusRun", 1f);
                SoundManager.Instance.PlaySound(SoundType.BusMove, true);
            });
            seq.AppendInterval(0.2f);
            seq.Append(transform.DOLocalMoveX(-320, 3.5f).SetEase(Ease.InQuart));
            seq.OnComplete(() =>
            {
                // Resetting to x 176 and stopping the move loop leaves the bus where the next
                // animated RunFadein expects to find it.
                transform.LocalPositionX(176);
                _anim.Play("BusStop", 1f);
                SoundManager.Instance.StopSound(SoundType.BusMove);
                Hide(false);

                if (onComplete != null) onComplete();
            });
        }
        else
        {
            transform.LocalPositionX(176);
            _anim.Play("BusStop", 1f);
            Hide(false);

            if (onComplete != null) onComplete();
        }
    }
}
