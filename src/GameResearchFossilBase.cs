/*
 * Drives one buried fossil part in the research area through its display states: while digging it
 * shows only the dig sprite and shadow. Every digging fossil shares one static material whose
 * looping tween pulses its colour rate. Release swaps in the per-instance material, rebuilds the
 * sprites and either animates or jumps to the revealed state. The overlay and get methods then
 * move the part to a target and remove or hand it on. Subclasses supply the sprites, facing
 * direction and information type. StartMaterial is called lazily from UpdateStatus, and
 * ClearMaterial resets that shared state.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameResearchFossilBase : GameResearchPartBase
{
    //=========================================================================
    // 定数
    //=========================================================================
    public static Color CLR_RESEARCH = new Color(0.52156865596771240f, 0.69019609689712524f, 0.89803922176361084f);
    public static Color CLR_RELEASE = new Color(0.97647058963775635f, 1.00000000000000000f, 0.57254904508590698f);

    //=========================================================================
    // 変数(SerializeField)
    //=========================================================================
    // Sprite
    [Space(10)]
    [SerializeField] protected SpriteRenderer _digRdr;
    [SerializeField] protected SpriteRenderer _digShadowRdr;
    [Space(10)]
    [SerializeField] protected ObjectRenderer _newRdr;

    //=========================================================================
    // 変数(public)
    //=========================================================================
    public abstract int FossilId { get; }

    //=========================================================================
    // 変数(protectd)
    //=========================================================================
    protected ResearchFossilStatus _status = ResearchFossilStatus.DIG;
    
    // material
    protected static Material _sharedMat = null;
    protected static Tween _sharedMatTw = null;

    // ResearchReleaseAnimation
    protected List<Tween> _releaseTwList = new List<Tween>();

    //=========================================================================
    // 関数(public)
    //=========================================================================
    public static void ClearMaterial()
    {
        // Resets the shared state so that the next fossil set to DIG starts a new pulse from its
        // own material.
        _sharedMatTw.Clear();
        _sharedMat = null;
    }

    /// <summary>
    /// Sets the colour, then loops the colour rate from 0 up to 0.5 over 2s and back over 2s,
    /// forever (-1), giving a 4s cycle.
    /// </summary>
    public static void StartMaterial(Material mat)
    {
        _sharedMat = mat;

        _sharedMat.SetColor("_Color", CLR_RESEARCH);
        _sharedMat.SetFloat("_ColorRate", 0f);

        Sequence seq = DOTween.Sequence();
        seq.Append(_sharedMat.DOFloat(0.5f, "_ColorRate", 2f).SetEase(Ease.Linear));
        seq.Append(_sharedMat.DOFloat(0f, "_ColorRate", 2f).SetEase(Ease.Linear));
        seq.SetLoops(-1);

        _sharedMatTw = seq;
    }

    //=========================================================================
    // 関数(protectd)
    //=========================================================================
    protected abstract Sprite GetPartSprite();
    protected abstract Sprite GetDigSprite();

    protected abstract DisplayDirection GetDisplayDirection();

    protected abstract InformationType InfoType { get; set; }

    //=========================================================================
    // 関数(MonoBehavior Functions)
    //=========================================================================
    protected void OnDestroy()
    {
        // The part renderers are null-checked here, while the dig renderers below are released
        // directly.
        if (_partRdr != null)
        {
            _partRdr.DestroySprite();
        }

        if (_partShadowRdr != null)
        {
            _partShadowRdr.DestroySprite();
        }

        _digRdr.DestroySprite();
        _digShadowRdr.DestroySprite();
    }

    //=========================================================================
    // 関数
    //=========================================================================
    /// <summary>
    /// テクスチャを更新
    /// </summary>
    protected void UpdateTexture()
    {
        // Destroys the sprites already held before assigning new ones, so that repeated calls
        // replace the sprites instead of piling them up.
        _partRdr.DestroySprite();
        _partShadowRdr.DestroySprite();
        _digRdr.DestroySprite();
        _digShadowRdr.DestroySprite();

        _partRdr.sprite = GetPartSprite();
        _partShadowRdr.sprite = GetPartSprite();
        _digRdr.sprite = GetDigSprite();
        _digShadowRdr.sprite = GetDigSprite();
    }

    /// <summary>
    /// DIG shows only the dig sprite and its shadow and joins the shared pulse; any other status
    /// leaves the dig sprite visible without its shadow and stops tweens through ClearTw.
    /// </summary>
    public void UpdateStatus(ResearchFossilStatus status)
    {
        _status = status;

        switch(_status)
        {
            case ResearchFossilStatus.DIG:
                _partRdr.gameObject.SetActive(false);
                _partShadowRdr.gameObject.SetActive(false);
                _digRdr.gameObject.SetActive(true);
                _digShadowRdr.gameObject.SetActive(true);

                // The first digging fossil after ClearMaterial seeds the shared pulse with its
                // part renderer's shared material.
                if (_sharedMat == null)
                {
                    StartMaterial(_partRdr.sharedMaterial);
                }
                // Both renderers get the same instance, so the static tween tints them along with
                // every other digging fossil.
                _partRdr.material = _sharedMat;
                _digRdr.material = _sharedMat;
                break;
            
            default:
                _partRdr.gameObject.SetActive(false);
                _partShadowRdr.gameObject.SetActive(false);
                _digRdr.gameObject.SetActive(true);
                _digShadowRdr.gameObject.SetActive(false);

                ClearTw();
                break;
        }
    }

    public virtual void UpdateDisplayDirection(DisplayDirection dr)
    {
        // Flips only when the requested direction differs from the fossil's own.
        bool isFlip = dr != GetDisplayDirection();

        // fossil用
        var sprs = GetComponentsInChildren<SpriteRenderer>(true);
        for(var i = 0; i < sprs.Length; i++)
        {
            sprs[i].flipX = isFlip;
        }
        
        // 岩盤用
        if (_newRdr != null)
        {
            // Reset after the loop, so any flip the loop gave the NEW marker's renderer never
            // sticks.
            _newRdr.Renderer.flipX = false;
        }
    }

    public virtual void RunRelease(bool isAnim, System.Action onComplete)
    {
        // Default rise height of 32.
        RunRelease(32f, isAnim, onComplete);
    }

    public virtual void RunRelease(float height, bool isAnim, System.Action onComplete)
    {
        // Drops tweens from an earlier release before the new ones are added.
        _releaseTwList.Clear(false);

        // 各パーツにマテリアル設定
        _mat.SetColor("_Color", CLR_RELEASE);
        _partRdr.material = _mat;
        _digRdr.material = _mat;

        Show(false);

        // 発掘画像更新
        UpdateTexture();

        _partRdr.gameObject.SetActive(true);
        _digRdr.gameObject.SetActive(true);
        // The NEW marker plays only when the renderer exists and the information type is NEW.
        bool isNew = _newRdr != null && InfoType == InformationType.NEW;

        if (isAnim)
        {
            // はじめはAlpha0
            _partRdr.Alpha(0f);
            _digRdr.Alpha(0f);

            // 発掘アニメーション
            Sequence seqRunAnim = DOTween.Sequence();
            // Rises by height relative to the current Y over 1s; onComplete fires at 1s and the
            // light hides 2s later, at 3s.
            seqRunAnim.Append(transform.DOLocalMoveY(height, 1f).SetRelative());
            seqRunAnim.AppendCallback(() => {
                onComplete();
            });
            seqRunAnim.AppendInterval(2f);
            seqRunAnim.OnComplete(() => {
                _light.Hide(true);
            });
            _releaseTwList.Add(seqRunAnim);

            // エフェクト表示
            _light.Show(true);

            // 発掘アニメーション
            Sequence seqColor = DOTween.Sequence();
            // Timeline: 0–0.2s the colour rate goes to 1 while the dig sprite fades in (0.1s);
            // 0.2–0.5s the part fades in; 0.5–0.8s the dig sprite fades out; 0.8–1.0s the rate
            // returns to 0, ending with the rise.
            seqColor.Append(_mat.DOFloat(1f, "_ColorRate", 0.2f).SetEase(Ease.Linear));
            seqColor.Join(_digRdr.DOFade(1f, 0.1f));
            seqColor.Append(_partRdr.DOFade(1f, 0.3f).SetEase(Ease.Linear));
            seqColor.Append(_digRdr.DOFade(0f, 0.3f).SetEase(Ease.Linear));
            seqColor.Append(_mat.DOFloat(0f, "_ColorRate", 0.2f).SetEase(Ease.Linear));
            _releaseTwList.Add(seqColor);

            if (isNew)
            {
                _newRdr.Show(false);

                _newRdr.Renderer.Alpha(0f);

                // The marker fades in from 0.4s to 0.9s.
                _releaseTwList.Add(_newRdr.Renderer.DOFade(1f, 0.5f).SetDelay(0.4f));

                Sequence seqScale = DOTween.Sequence();
                // The scale pulses to 1.3 between 0.4s and 0.6s and is back at 1 by 0.8s.
                seqScale.AppendInterval(0.4f);
                seqScale.Append(_newRdr.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.2f).SetEase(Ease.Linear));
                seqScale.Append(_newRdr.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.Linear));

                _releaseTwList.Add(seqScale);
            }
        }
        else
        {
            // 発掘準備状態にして終了
            transform.LocalPositionY(20f);

            _partRdr.Alpha(1f);
            _digRdr.Alpha(0f);

            _mat.SetFloat("_ColorRate", 0f);
            _light.Hide(false);

            if (isNew)
            {
                _newRdr.Show(false);

                _newRdr.Renderer.Alpha(1f);

                _newRdr.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // onComplete runs synchronously here, unlike the animated path.
            onComplete();
        }
    }

    /// <summary>
    /// Reparents the part to the overlay, moves it to targetPos, fades the part sprite and then
    /// calls Remove.
    /// </summary>
    public virtual void RunOverlay(Vector3 targetPos, float duration)
    {
        _partRdr.material = _mat;
        _digRdr.material = _mat;

        _releaseTwList.Clear(true);

        Transform parent = GameReference.Instance.OverlayTf;
        // The floor keeps the interval in seq2 non-negative: a duration of 0.1 becomes 0.2, giving
        // a 0s interval.
        duration = Mathf.Max(duration, 0.2f);

        // Assigning transform.parent keeps the world position, so the move starts from where the
        // part already is.
        transform.parent = parent;

        // NEWの表示状態を消す
        if (_newRdr != null)
        {
            // The NEW marker fades out over 0.2s and is then hidden.
            _newRdr.Renderer.DOFade(0f, 0.2f).OnComplete(() => {
                    _newRdr.Hide(false);
                });
        }

        // 移動 ~ フェードアウト
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(targetPos, duration));
        seq.AppendInterval(0.2f);
        seq.Append(_partRdr.DOFade(0f, 0.5f));
        // Remove runs at duration + 0.7s, for example at 1.7s when duration is 1.
        seq.OnComplete(() => { Remove(); });

        Sequence seq2 = DOTween.Sequence();
        // The rate rises over 0.2s and holds until duration; it falls over the next 0.5s, which
        // overlaps the 0.2s pause and the start of the part fade.
        seq2.Append(_mat.DOFloat(1f, "_ColorRate", 0.2f).SetEase(Ease.Linear));
        seq2.AppendInterval(duration - 0.2f);
        seq2.Append(_mat.DOFloat(0f, "_ColorRate", 0.5f).SetEase(Ease.Linear));
        

        // 情報状態の更新
        InfoType = InformationType.NONE;

        // 効果音
        SoundManager.Instance.PlaySound(SoundType.FossilMove);
    }

    /// <summary>
    /// Moves the part to targetPos while its part group returns to local zero over the same
    /// duration, plays the move sound when the tween starts, and calls onComplete only if it is
    /// non-null.
    /// </summary>
    public virtual void RunGetStay(Vector3 targetPos, float duration, System.Action onComplete)
    {
        duration = Mathf.Max(duration, 0.2f);

        Sequence seqBase = DOTween.Sequence();
        seqBase.Append(transform.DOMove(targetPos, duration).OnPlay(() => {
            SoundManager.Instance.PlaySound(SoundType.FossilMove);
        }));
        seqBase.Join(_partGrp.transform.DOLocalMove(Vector2.zero, duration));
        seqBase.OnComplete(() => {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    //=========================================================================
    // } 関数
    //=========================================================================
    protected override void AnimGet(System.Action onComplete)
    {
        // 各パーツにマテリアル設定
        _partRdr.material = _mat;
        // Tints towards the release colour over 0.5s, then defers to the base get animation.
        _digRdr.material = _mat;

        _mat.SetColor("_Color", CLR_RESEARCH);
        _mat.DOColor(CLR_RELEASE, "_Color", 0.5f);

        base.AnimGet(onComplete);
    }
}
