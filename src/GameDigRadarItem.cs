/*
 * Spawns a hidden radar item that lowers itself together with its shadow, waits, reports back,
 * then lifts away and removes itself.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class GameDigRadarItem : GameDigItem {

    [SerializeField] protected ObjectRenderer _shadowRdr;


    // GameResource
    public static GameDigRadarItem Create(Transform parent) {

        GameObject objBase = Instantiate(GameResource.Instance.DigItem203Prefab,parent);
        GameDigRadarItem ctl = objBase.GetComponent<GameDigRadarItem>();
        ctl.Init();
        ctl.Hide(false);

        return ctl;
    }


    public override void RunStart(Action onComplete = null) {

        Show(false);
        Mivera.Utils.Play(Animator,"DigItem203_Radar",1f);

        Vector2 stayPosY = transform.localPosition;
        // Starts 12 units above its placed y with the shadow at -16. While the body lands over 1
        // s, the shadow rises to -4.
        transform.LocalPositionY(stayPosY.y + 12);
        _shadowRdr.transform.LocalPositionY(-16);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveY(stayPosY.y,1f));
        seq.Join(_shadowRdr.transform.DOLocalMoveY(-4,1f));
        seq.AppendInterval(1.3f);
        // onComplete fires 2.3 s in, before the 0.5 s lift-off, so callers carry on while the
        // radar leaves.
        seq.AppendCallback(()=> {
            if(onComplete != null) onComplete.Invoke();
        });
        seq.Append(transform.DOLocalMoveY(stayPosY.y + 12,0.5f));
        seq.Join(_shadowRdr.transform.DOLocalMoveY(-16,0.5f));

        seq.OnComplete(()=> {
            Remove();
        });
    }
}
