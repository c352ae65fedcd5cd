using UnityEngine;
using DG.Tweening;

/// <summary>
/// One slice of the roulette wheel: its prize (coins or an item, and how many), the highlight while
/// the wheel passes, and the payout when the wheel stops on it.
/// </summary>
public class GameRoulettePart : ObjectBase
{
    [SerializeField] protected ObjectRenderer _iconRdr;
    [SerializeField] protected ObjectRenderer _coinRdr;
    [SerializeField] protected WorldText _amountTxt;
    [SerializeField] protected ObjectRenderer _highlightRdr;
    [SerializeField] protected ObjectRenderer _rareRdr;

    protected RoulettePartType _type = RoulettePartType.COIN;
    protected int _amount;
    protected bool _isRare;
    protected Tween _tw;

    /// <summary>
    /// Angle added to the stop angle before the landed slice is read (a negative one favours the
    /// slice before this).
    /// </summary>
    public float OffsetEndAngle { get; protected set; }

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_tw);
        if (_iconRdr != null) { ClassEx.DestroySprite(_iconRdr.Renderer); }
    }

    public void SetType(RoulettePartType type, int amount, float offsetEndAngle, bool isRare)
    {
        _type = type;
        _amount = amount;
        OffsetEndAngle = offsetEndAngle;
        _isRare = isRare;

        UpdateView();
    }

    protected void UpdateView()
    {
        if (_type == RoulettePartType.COIN)
        {
            _iconRdr.Hide(false);
            _coinRdr.Show(false);
            _amountTxt.Text = _amount.ToString();
        }
        else
        {
            _coinRdr.Hide(false);
            _iconRdr.Show(false);
            ClassEx.DestroySprite(_iconRdr.Renderer);
            _iconRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite(string.Format("game_roulette_item_{0}", (int)GetItemId(_type)));
            _amountTxt.Text = string.Format("×{0}", _amount);
        }

        if (_isRare) { _rareRdr.Show(false); }
        else { _rareRdr.Hide(false); }
    }

    public void ShowHighlight()
    {
        _highlightRdr.Show(false);
    }

    public void HideHighlight()
    {
        _highlightRdr.Hide(false);
    }

    /// <summary>
    /// A rare marker lands on the slice: it is marked and bounces once.
    /// </summary>
    public void RunRare()
    {
        _isRare = true;
        UpdateView();

        DOTweenEx.Clear(_tw, true);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.1f).SetEase(Ease.Linear));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.Linear));
        _tw = seq;
    }

    /// <summary>
    /// The wheel stopped here: the prize goes to the player (coins to the gold, items to the stock)
    /// and is saved.
    /// </summary>
    public void RunDecide()
    {
        DataManager dtMgr = DataManager.Instance;

        if (_type == RoulettePartType.COIN)
        {
            dtMgr.GoldAmount.Add(_amount, false, true);
        }
        else
        {
            dtMgr.Player.GetItem(GetItemId(_type)).Add(_amount, false, true);
        }
        dtMgr.Save(DataType.BASE);

        ShowHighlight();
        Singleton<SoundManager>.Instance.PlaySound(SoundType.MoneyGet);
    }

    protected static ItemId GetItemId(RoulettePartType type)
    {
        switch (type)
        {
            case RoulettePartType.BUS: return ItemId.BUS;
            case RoulettePartType.DRINK: return ItemId.DRINK;
            case RoulettePartType.OIL: return ItemId.OIL;
            case RoulettePartType.RADAR: return ItemId.RADAR;
            default: return ItemId.NONE;
        }
    }
}
