using UnityEngine;
using DG.Tweening;

/// <summary>
/// Button the select dialog puts over a display: it opens the display's status, or the building
/// of its stand while the display is not released yet.
/// </summary>
public class GameSelectButton : WorldButton
{
    [Space(10)]
    public SelectButtonType Type = SelectButtonType.ADD;

    public DisplayData Data;

    protected Tween _showTw;


    // MARK: create

    public static GameSelectButton Create(Transform parent)
    {
        GameObject objBase = (GameObject)Instantiate(Resources.Load("Prefabs/World/GameSelectBtnPrefab"), parent);
        GameSelectButton ctl = objBase.GetComponent<GameSelectButton>();
        return ctl;
    }

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_showTw);
    }


    // MARK: visible

    /// <summary>
    /// Shows the button after delay, so a row of buttons can drop in one after another. It counts
    /// as visible at once.
    /// </summary>
    public void Show(float delay, bool isAnim)
    {
        DOTweenEx.Clear(_showTw);
        _showTw = null;

        if (!isAnim || delay <= 0f)
        {
            Show(isAnim);
            return;
        }

        // Shown now but see-through until the delayed drop fades it in.
        Show(false);
        SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rdrArr.Length; i++)
        {
            rdrArr[i].Alpha(0f);
        }
        _showTw = DOVirtual.DelayedCall(delay, () =>
        {
            AnimShow();
        });
    }

    public override void Show(bool isAnim)
    {
        // The rest position is taken on each show, so the drop lands where the button is now.
        _basePos = transform.localPosition;
        base.Show(isAnim);
    }

    public override void Hide(bool isAnim)
    {
        DOTweenEx.Clear(_showTw);
        _showTw = null;
        base.Hide(isAnim);
    }

    /// <summary>
    /// Drops 16 units onto the rest position while fading in over 0.1 seconds.
    /// </summary>
    protected override void AnimShow()
    {
        DOTweenEx.Clear(_sizeTwList);

        transform.LocalPositionY(_basePos.y + 16f);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveY(_basePos.y, 0.1f).SetEase(Ease.Linear));
        SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rdrArr.Length; i++)
        {
            seq.Join(rdrArr[i].DOFade(_alpha, 0.1f));
        }
        _sizeTwList.Add(seq);
    }


    // MARK: tap

    /// <summary>
    /// Tap (bound to the button's click). Choosing a display ends tutorial step 3 (choose stand
    /// 101); the status dialog then shows step 4.
    /// </summary>
    public void OnSelect()
    {
        if (Data == null) { return; }

        GameReference gameRef = GameReference.Instance;
        gameRef.Tutorial.UpdateTutorial(3);

        // A released display shows its status; the next one to unlock opens the stand building.
        if (Data.IsRelease)
        {
            gameRef.Game.OnShowStatusDialog(Data);
        }
        else if (Data.StandStatus == StandStatus.IS_EMPTY)
        {
            gameRef.Game.OnMakeStand(Data);
        }
        else
        {
            gameRef.Game.OnUpdateDisplay(Data.Id);
        }
    }
}
