/*
 * Base for a part that can be dug out of a block. GetPart releases the part once. It checks
 * whether the root block can be crushed in the part's direction, unless isForce is set, and then
 * plays the get animation. In that animation the part detaches from its block, rises while a light
 * shows, and glows through a private copy of its material that Init creates. Remove destroys the
 * part's visual group and that material copy.
 */
using DG.Tweening;
using UnityEngine;

public class GameResearchPartBase : ObjectBase
{
  [SerializeField] protected ObjectBase _partGrp;
  [SerializeField] protected ObjectBase _shadowGrp;
  [Space(10), SerializeField] protected SpriteRenderer _partRdr;
  [SerializeField] protected SpriteRenderer _partShadowRdr;
  [Space(10), SerializeField] protected GameLight _light;

  /// <summary>
  /// Block group this part belongs to. AnimGet moves the part into the group's BlockPartContainer.
  /// </summary>
  [HideInInspector] public GameBlockGroup Parent;
  protected ResearchPartType _type = ResearchPartType.FOSSIL;
  [HideInInspector] public BlockDirection Direction { get; protected set; }
  [HideInInspector] public bool IsRelease;
  [HideInInspector] public GameBlock RootBlock;

  [SerializeField] protected SortingLayerControl _sorting;
  public ResearchPartType Type
  {
    get
    {
      return _type;
    }
    set
    {
      _type = value;
    }
  }
  public SortingLayerControl Sorting
  {
    get
    {
      return _sorting;
    }
  }

  protected Material _mat;

  protected Tween _tw;

  public override bool Init()
  {
    if (!base.Init()) return false;
    // A separate material, assigned to the renderer only when AnimGet starts, so the glow
    // animation changes this part alone.
    _mat = new Material(_partRdr.material);
    return true;
  }

  public override void Remove()
  {
    if (_partGrp != null)
    {
      _partRdr.DestroySprite();
      _partRdr = null;
      _partShadowRdr.DestroySprite();
      _partShadowRdr = null;
      Destroy(_partGrp.gameObject);
      _partGrp = null;
    }
    // The material copy made in Init goes with the part.
    Destroy(_mat);
    base.Remove();
  }
  
  public virtual bool GetPart(bool isForce, System.Action onRelease)
  {
    // IsRelease blocks a second release. A removed part cannot be taken.
    if(IsRemove || IsRelease) return false;

    // With isForce, the crush check is skipped. Otherwise RootBlock must be set.
    var res = isForce ? true : RootBlock.CheckCrush(Direction);

    if (res)
    {
      AnimGet(onRelease);
      IsRelease = true;
      return true;
    }
    return false;
  }

  protected void ClearTw()
  {
    _tw.Clear(false);
  }

  protected virtual void AnimGet(System.Action onComplete)
  {
    if (Parent != null)
    { // 親ブロックから切り離す
      transform.parent = Parent.BlockPartContainer;
    }

    _partRdr.material = _mat;

    ClearTw();

    Sorting.AddOrder(10000);

    Sequence seq;

    // パーツが出る
    seq = DOTween.Sequence();
    // Timeline: rise 1 unit relative over 0.4 seconds, turn the light on, rise 16 more over 1.5
    // seconds, then wait 0.5 seconds. The light turns off and onComplete fires at 2.4 seconds.
    seq.Append(_partGrp.transform.DOLocalMoveY(1f, 0.4f).SetRelative().SetEase(Ease.Linear));
    seq.AppendCallback(() => { _light.Show(true); return; });
    seq.Append(_partGrp.transform.DOLocalMoveY(16f, 1.5f).SetRelative().SetEase(Ease.Linear));
    seq.AppendInterval(0.5f);
    seq.OnComplete(() =>
      {
        _light.Hide(true);
        if (onComplete != null) onComplete();
        return;
      });

    // 光る
    seq = DOTween.Sequence();
    seq.AppendInterval(0.4f);
    seq.Append(_mat.DOFloat(0.9f, "_ColorRate", 0.1f).SetEase(Ease.Linear));
    seq.AppendInterval(0.4f);
    seq.Append(_mat.DOFloat(0f, "_ColorRate", 1f).SetEase(Ease.Linear));
  }
}
