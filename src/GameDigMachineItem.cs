/*
 * Spawns a hidden dig machine from its prefab. RunStart slides it in from the left, and RunDig
 * then drives it along a block row and off screen before removing it.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class GameDigMachineItem : GameDigItem {

    // GameResource
    public static GameDigMachineItem Create(Transform parent) {

        GameObject objBase = Instantiate(GameResource.Instance.DigItem202_1Prefab,parent);
        GameDigMachineItem ctl = objBase.GetComponent<GameDigMachineItem>();
        ctl.Init();
        ctl.Hide(false);

        return ctl;
    }

    public override void RunStart(Action onComplete = null) {

        Show(false);
        Mivera.Utils.Play(Animator,"DigItem202_1_Stay",1f);

        Vector2 stayPosX = transform.localPosition;
        // Starts at x -200 and slides back to its placed x in 0.4 seconds.
        transform.LocalPositionX(-200);

        transform.DOLocalMoveX(stayPosX.x,0.4f)
            .OnComplete(()=> {
                if(onComplete != null) onComplete.Invoke();
            });
    }

    public void RunDig(GameBlock block,float targetPosX ,Action onComplete = null) {

        float deltaX = targetPosX - transform.localPosition.x;
        float blockCnt = deltaX / 32f;

        Sequence seq = DOTween.Sequence();
        // The sequence drops to the block's row in 0.2 s, switches to the dig animation, moves
        // linearly to targetPosX in 1 s, then leaves toward world x 200 in 0.4 s.
        seq.Append(transform.DOLocalMoveY(block.transform.localPosition.y,0.2f));
        seq.AppendCallback(()=> {
            Mivera.Utils.Play(Animator,"DigItem202_1_Dig",1f);
        });
        seq.Append(transform.DOLocalMoveX(targetPosX,1f).SetEase(Ease.Linear));
        seq.Append(transform.DOMoveX(200,0.4f));
        seq.OnComplete(()=> {
            // The callback runs before Remove, so callers still get the object while it exists.
            if(onComplete != null) onComplete.Invoke();
            Remove();
        });
    }
}
