/*
 * A world button for a floor partition. It drops in with a fade and a shadow when shown and lifts
 * out when hidden. When selected, it opens the make-stand dialog for a floor whose first display
 * is still rubble. Show and hide tweens are kept in the inherited tween list, so each Hide clears
 * the ones still running.
 */
using UnityEngine;
using Mivera;
using DG.Tweening;
using System.Linq;

public class GameFloorButton : WorldButton
{
    [Space(10)]
    [SerializeField] protected SpriteRenderer _shadowRdr;

    public GamePartitionFloor Partition;

    protected Vector2 _shadowBaseSize = Vector2.zero;


    // MARK: create

    public static GameFloorButton Create(Transform parent)
    {

        // Only instantiates the prefab; the caller must run Init.
        GameObject objBase = (GameObject)Instantiate(Resources.Load("Prefabs/World/GameFloorBtnPrefab"), parent);
        GameFloorButton ctl = objBase.GetComponent<GameFloorButton>();
        return ctl;
    }
    public override bool Init()
    {
        if (!base.Init()) return false;

        return true;
    }

    protected void OnDestroy()
    {
        _up.Renderer.DestroySprite();
        _down.Renderer.DestroySprite();
    }


    // MARK: visible

    public override void Show(bool isAnim)
    {
        // Records the current position as the resting point for the drop and lift tweens.
        _basePos = transform.localPosition;
        base.Show(isAnim);
    }
    protected override void AnimShow()
    {
        var ToShadowSize = new Vector2(6, 6);

        // 非表示を作るのをアニメーション無しで作る
        SetSize(ToShadowSize);

        // Starts 32 units above the resting point and drops in 0.1 s while every child sprite
        // fades to full alpha.
        transform.LocalPositionY(_basePos.y + 32f);
        var seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveY(_basePos.y, 0.1f).SetEase(Ease.Linear));
        SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rdrArr.Length; i++)
            seq.Join(rdrArr[i].DOFade(1, 0.1f));

        _sizeTwList.Add(seq);


        // 見えるまで表示しない
        _shadowRdr.Alpha(0);
        // Fades the shadow from 0 to 0.3 alpha over the same 0.1 s, outside the stored sequence.
        _shadowRdr.DOFade(0.3f, 0.1f).SetEase(Ease.Linear);
    }

    public override void Hide(bool isAnim)
    {

        // Stops any running show or hide tweens so they do not fight the new one.
        DOTweenEx.Clear(_sizeTwList);

        // The animated path lifts the button 32 units and fades all sprites and the shadow to 0 in
        // 0.1 s; only the instant path calls the base Hide.
        if (isAnim)
        {
            var seq = DOTween.Sequence();
            seq.Append(transform.DOLocalMoveY(_basePos.y + 32f, 0.1f).SetEase(Ease.Linear));
            SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < rdrArr.Length; i++)
                seq.Join(rdrArr[i].DOFade(0, 0.1f));
            seq.Join(_shadowRdr.DOFade(0, 0.1f).SetEase(Ease.Linear));
            seq.OnComplete(() =>
            {
                _shadowRdr.DOFade(0, 0.1f).SetEase(Ease.Linear);
            });

            _sizeTwList.Add(seq);
        }
        else
        {
            base.Hide(false);
        }
    }

    public void OnSelect()
    {
        MuseumData musData = DataManager.Instance.Museum.Current;

        FloorData floorData = musData.GetFloor(Partition.TargetFloorId);
        if (floorData == null) return;
        DisplayData dispData = floorData.FirstDisplay;
        // Only a rubble stand opens the make-stand dialog; a missing floor returns early above.
        if(dispData.StandStatus == StandStatus.RUBBLE)
        {
            GameReference.Instance.Game.OnMakeStand(dispData);
        }

    }
}
