/*
 * Represents one numbered piece of a fossil. Create instantiates the prefab under a parent, tags
 * it as a fossil part and initialises it with data, a piece id and a status. Both the part and dig
 * sprites come from FossilPartData using the fossil id and piece id. The piece always reports
 * itself as NEW, ignores direction changes and rises 14 on release. It also adds a looping
 * floating overlay and a spinning overlay move.
 */
using DG.Tweening;
using UnityEngine;

public class GameResearchFossilPiece : GameResearchFossilBase
{
    //=========================================================================
    // クラスメソッド
    //=========================================================================
    public static GameResearchFossilPiece Create(FossilData dt, int pieceId, ResearchFossilStatus status, GameBlockGroup group, Transform parent)
    {
        // Loads the prefab from Resources and instantiates it under parent.transform.
        GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/World/GameResearchFossilPiecePrefab"), parent.transform);
        GameResearchFossilPiece script = obj.GetComponent<GameResearchFossilPiece>();

        // Type and Parent are assigned before Init runs.
        script.Type = ResearchPartType.FOSSIL;
        script.Parent = group;
        script.Init(dt, pieceId, status);
        return script;
    }

    //=========================================================================
    // プロパティ
    //=========================================================================
    public FossilData Data { get; protected set; }
    public int PieceId { get; protected set; }

    //=========================================================================
    // public overried 関数
    //=========================================================================
    public override bool Init()
    {
        // Without data the parameterless Init fails, so Init(dt, pieceId, status) has to be used
        // first.
        if (Data == null)
        {
            return false;
        }

        if (!base.Init())
        {
            return false;
        }

        // Newの更新
        if (_newRdr != null)
        {
            // The NEW marker starts hidden; release shows it again.
            _newRdr.Hide();
        }

        // テクスチャ更新
        UpdateTexture();

        // ステータス確認してテクスチャ更新
        UpdateStatus(_status);

        return true;
    }

    public bool Init(FossilData dt, int pieceId, ResearchFossilStatus status)
    {
        this.Data = dt;
        this.PieceId = pieceId;
        // Each Init gives the piece a new direction from BlockDirection.Create.
        this.Direction = BlockDirection.Create();
        this._status = status;

        return Init();
    }

    //=========================================================================
    // 関数(protected override)
    //=========================================================================
    public override int FossilId { get { return (Data != null) ? Data.Id : 0; } }

    protected override Sprite GetPartSprite()
    {
        return FossilPartData.GetPieceSprite(FossilId, PieceId);
    }

    protected override Sprite GetDigSprite()
    {
        // The dig sprite is the same piece sprite as the part sprite.
        return FossilPartData.GetPieceSprite(FossilId, PieceId);
    }

    protected override DisplayDirection GetDisplayDirection()
    {
        return Data.Direction;
    }

    //=========================================================================
    // 関数(GameResearchFossilBase override)
    //=========================================================================
    protected override InformationType InfoType { get { return InformationType.NEW; } set { } }

    //=========================================================================
    // 関数(public override)
    //=========================================================================
    public override void UpdateDisplayDirection(DisplayDirection dr)
    {
        // なし
    }

    /// <summary>
    /// This declares a new method without override, so calls made through a GameResearchFossilPiece
    /// reference rise 14 while calls through a base reference still rise 32.
    /// </summary>
    public virtual void RunRelease(bool isAnim, System.Action onComplete)
    {
        RunRelease(14f, isAnim, onComplete);
    }

    /// <summary>
    /// Lifts the piece into the overlay and keeps it bobbing in place with an endless relative
    /// drift.
    /// </summary>
    public void RunOverlayFloat()
    {
        _partRdr.material = _mat;
        _digRdr.material = _mat;

        _releaseTwList.Clear(true);

        Transform parent = GameReference.Instance.OverlayTf;

        transform.parent = parent;

        // NEWの表示状態を消す
        if (_newRdr != null)
        {
            _newRdr.Renderer.DOFade(0f, 0.2f).OnComplete(() => {
                    _newRdr.Hide(false);
                });
        }

        // 移動持ち上げ
        Sequence seq = DOTween.Sequence();
        // Each 4s loop moves down-left by 6–12, up-right by 12–24 and down-left again by 6–12; the
        // random values are drawn once, when the sequence is built.
        seq.Append(transform.DOLocalMove(new Vector2(-Utils.GetRandom(6, 12), -Utils.GetRandom(6, 12)), 1f).SetRelative().SetEase(Ease.OutSine));
        seq.Append(transform.DOLocalMove(new Vector2(Utils.GetRandom(12, 24), Utils.GetRandom(12, 24)), 2f).SetRelative().SetEase(Ease.InOutSine));
        seq.Append(transform.DOLocalMove(new Vector2(-Utils.GetRandom(6, 12), -Utils.GetRandom(6, 12)), 1f).SetRelative().SetEase(Ease.InSine));
        seq.SetLoops(-1);
        _releaseTwList.Add(seq);

        // 発掘ランプ
        _mat.DOFloat(1f, "_ColorRate", 0.2f).SetEase(Ease.Linear);
        _mat.DOColor(CLR_RELEASE, 2f).SetDelay(1f);

        // 効果音
        SoundManager.Instance.PlaySound(SoundType.FossilMove);
    }

    public override void RunOverlay(Vector3 targetPos, float duration)
    {
        _partRdr.material = _mat;
        _digRdr.material = _mat;

        _releaseTwList.Clear(true);
        duration = Mathf.Max(duration, 0.2f);
        Transform parent = GameReference.Instance.OverlayTf;

        transform.parent = parent;

        // NEWの表示状態を消す
        if (_newRdr != null)
        {
            _newRdr.Renderer.DOFade(0f, 0.2f).OnComplete(() => {
                    _newRdr.Hide(false);
                });
        }

        // Start position captured once and used as the pivot for the spin.
        var pos = transform.position;

        // 移動 ~ フェードアウト
        Sequence seq = DOTween.Sequence();
        // Each step lerps from start to target and adds a sideways offset of 12*sub that peaks at
        // 6 when rate is 0.5. It then orbits that point clockwise about the start by 360*rate: at
        // rate 0.25 the point is turned 90°. Resetting rotation keeps the sprite upright.
        seq.Append(DOVirtual.Float(0, 1f, duration, rate => {
            var sPos = Vector3.Lerp(pos, targetPos, rate);
            var sub = rate <= 0.5f ? rate : 1f - rate;
            
            transform.position = sPos + new Vector3(12f * sub, 0f, 0f);
            transform.RotateAround(pos, new Vector3(0f, 0f, -1f), 360f * rate);
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }));
        seq.AppendInterval(0.2f);
        seq.Append(_partRdr.DOFade(0f, 0.5f));
        // Remove runs at duration + 0.7s.
        seq.OnComplete(() => { Remove(); });


        Sequence seq2 = DOTween.Sequence();
        seq2.Append(_mat.DOFloat(1f, "_ColorRate", 0.2f).SetEase(Ease.Linear));
        seq2.AppendInterval(duration - 0.2f);
        seq2.Append(_mat.DOFloat(0f, "_ColorRate", 0.5f).SetEase(Ease.Linear));

        // 情報状態の更新
        InfoType = InformationType.NONE;
    }
}
