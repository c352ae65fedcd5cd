/*
 * Shows a fossil being pieced together. A factory loads the piece prefab by fossil id. Init sorts
 * the child parts by Id, takes a part with Id 0 or below as the whole-fossil image with its own
 * copied material, and adds a hidden light. UpdateView(partCnt) reveals parts whose Id has been
 * reached and, once all are, shows the whole image, hides the pieces and updates Percent and
 * IsComplete. RunOverlay moves the piece to the overlay layer, pulses the material's _ColorRate,
 * fades it out and removes it; it needs the whole-fossil part and material that only Init sets up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(SortingLayerControl))]
public class GameFossilPiece : ObjectBase
{
    protected GameFossilPiecePart _totalPart;
    protected List<GameFossilPiecePart> _partList = 
        new List<GameFossilPiecePart>();
    protected Material _mat;
        
    public GameLight Light { get; protected set; }
    public SortingLayerControl Sorting { get; protected set; }

    /// <summary>
    /// 化石の完成率
    /// </summary>
    public int Percent { get; protected set; }

    public bool IsComplete { get; protected set; }

    public static GameFossilPiece Create(int fossilId, Transform parent)
    {
        string path = string.Format("Prefabs/Fossil/GameFossilPiecePrefab_{0}", fossilId);
        GameObject instance = (GameObject)Instantiate(Resources.Load(path), parent);

        GameFossilPiece work = instance.GetComponent<GameFossilPiece>();
        work.transform.localPosition = Vector3.zero;
        work.Init();
        return work;
    }

	public override bool Init()
    {
        if(!base.Init()) return false;
        Sorting = GetComponent<SortingLayerControl>();

        Percent = 0;
        IsComplete = false;
       
        // Passing true includes inactive children, so parts that start hidden are found as well.
        GameFossilPiecePart[] partList = GetComponentsInChildren<GameFossilPiecePart>(true);
        _partList.AddRange(partList);
        
        // Ascending Id, so a whole-fossil part with Id 0 or below comes first and the rest follow
        // in reveal order.
        _partList.Sort((a, b) =>
        {
            return a.Id - b.Id;
        });
        
        // Only the first part after sorting is checked. Without such a part, _totalPart and _mat
        // stay null and UpdateView skips the whole-image step.
        if(_partList[0].Id <= 0) {
            _totalPart = _partList[0];
            _partList.RemoveAt(0);
            
            // ベース用のクローンマテリアルを生成
            _mat = new Material(GameResource.Instance.ResearchFossilMat);
            _mat.color = GameResearchFossilBase.CLR_RELEASE;
            _totalPart.Renderer.material = _mat;
        }

        Light = GameLight.Create(transform);
        Light.transform.localPosition = Vector3.zero;
        Light.Renderer.sortingOrder = 1001;
        Light.Hide(false);

        Sorting.UpdateLayer();
        
        return true;
    }

    /// <summary>
    /// パーツを取得
    /// </summary>
    /// <param name="partId"></param>
    /// <returns></returns>
    public GameFossilPiecePart GetPart(int partId)
    {
        for(int i=0; i<_partList.Count; i++) {
            if(_partList[i].Id == partId) {
                return _partList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 表示を更新する
    /// </summary>
    /// <param name="partCnt"></param>
    /// <param name="isAnim"></param>
    public void UpdateView(int partCnt, bool isAnim)
    {
        // 非表示
        System.Action hideAct = () =>
        {
            for(int i=0; i<_partList.Count; i++) {
                _partList[i].Hide(false);
            }
        };

        // 表示部分を出す
        int activeCnt = 0;
        for(int i=0; i<_partList.Count; i++) {
            // A part shows once partCnt reaches its Id: with parts 1 to 4 and partCnt 3, parts 1
            // to 3 show and activeCnt is 3.
            if(_partList[i].Id <= partCnt) {
                _partList[i].Show(false);
                activeCnt++;
            } else {
                _partList[i].Hide(false);
            }
        }

        // 全て状態が作られたら全体版を表示
        if(_totalPart != null) {
            // When every remaining part is shown, the whole image appears and the pieces are
            // hidden. With isAnim, the pieces are hidden only after the whole image's 0.5 second
            // fade-in.
            if(_partList.Count <= activeCnt) {
                _totalPart.Show(false);
                if(isAnim) {
                    _totalPart.Renderer.Alpha(0);
                    _totalPart.Renderer.DOFade(1, 0.5f).OnComplete(() => {
                        hideAct();
                    });
                } else {
                    _totalPart.Renderer.Alpha(1);
                    hideAct();
                }
            } else {
                _totalPart.Hide(false);
            }
        }

        // Share of shown parts as 0 to 100, truncated toward zero: 3 of 4 gives 75, 1 of 3 gives
        // 33.
        Percent = (int)Mathf.Clamp(((float)activeCnt / (float)_partList.Count) * 100, 0, 100);
        IsComplete = (_partList.Count <= activeCnt);
    }

    /// <summary>
    /// オーバーレイへ移動させ、演出後に破棄
    /// </summary>
    public virtual void RunOverlay(Vector3 targetPos, float duration)
    {
        Transform overlayTrans = GameReference.Instance.OverlayTf;
        // The floor of 0.2 keeps seq2's hold of duration minus 0.2 from going negative.
        duration = Mathf.Max(duration, 0.2f);

        // Setting parent keeps the world position, so the move to targetPos starts from where the
        // piece was on screen.
        transform.parent = overlayTrans;

        // Runs the move, then a 0.2 second pause, then a 0.5 second alpha fade of the whole image;
        // Remove runs only after all three.
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(targetPos, duration, false));
        seq.AppendInterval(0.2f);
        seq.Append(_totalPart.Renderer.DOFade(0f, 0.5f));
        seq.OnComplete(() =>
        {
            Remove();
        });
        
        Sequence seq2 = DOTween.Sequence();
        seq2.Append(_mat.DOFloat(1f, "_ColorRate", 0.2f).SetEase(Ease.Linear));
        // The highlight lasts for the whole move, then fades out over the pause and into the
        // alpha fade, as the dig's parts do (GameResearchFossilBase.RunOverlay).
        seq2.AppendInterval(duration - 0.2f);
        seq2.Append(_mat.DOFloat(0f, "_ColorRate", 0.5f).SetEase(Ease.Linear));

        SoundManager.Instance.PlaySound(SoundType.FossilMove, false);
    }
}

/// <summary>
/// 化石ピースの部品
/// </summary>
public class GameFossilPiecePart : ObjectRenderer
{
    /// <summary>
    /// いくつ状態が作られたらパーツを表示するか
    /// 0の場合は全体版
    /// </summary>
    public int Id;
}
