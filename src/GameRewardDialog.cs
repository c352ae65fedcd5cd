using UnityEngine;

/// <summary>
/// Offers a reward for watching a video ad: stamina during a dig, a visitor bus, or a roulette spin.
/// OnReward plays the ad and, once it was watched, hands the reward on.
/// </summary>
public class GameRewardDialog : GameFrameDialog
{
    /// <summary>
    /// Seconds the museum offers the ad reward, then seconds it rests before offering it again
    /// (GameUI.CheckRewardAds alternates between the two).
    /// </summary>
    public const long REWARD_VISITOR_RUN_SEC = 300L;
    public const long REWARD_VISITOR_REST_SEC = 600L;

    [Space(10)]
    [SerializeField] protected ObjectRenderer _unitRdr;
    [SerializeField] protected ScoreText _amountTxt;
    [SerializeField] protected WorldButton _okBtn;

    /// <summary>
    /// The museum reward; the dig reward is told apart by ShowDig.
    /// </summary>
    public RewardType Type { get; set; }

    protected bool _isDig;
    protected bool _isFree;
    protected int _amount;
    protected bool _isControl;
    protected bool _isRewarded;
    protected bool _isPlaying;

    //--------------------------------------------------
    // Show / Hide
    //--------------------------------------------------

    /// <summary>
    /// Stamina for the running dig; isFree gives it without an ad. Closing without the reward
    /// resumes the dig.
    /// </summary>
    public void ShowDig(int stamina, bool isFree, bool isAnim)
    {
        _isDig = true;
        _isFree = isFree;
        _amount = stamina;
        Show(isAnim);
    }

    public void ShowRoulette(bool isAnim)
    {
        _isDig = false;
        _isFree = false;
        _amount = 0;
        Type = RewardType.ROULETTE;
        Show(isAnim);
    }

    /// <summary>
    /// A bus bringing amount visitors.
    /// </summary>
    public void ShowVisitor(int amount)
    {
        _isDig = false;
        _isFree = false;
        _amount = amount;
        Type = RewardType.VISITOR;
        Show(true);
    }

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        _isControl = true;
        _isRewarded = false;
        _okBtn.BtnControllable = !_isPlaying;

        UpdateView();
    }

    public override void Hide(bool isAnim)
    {
        bool isControl = _isControl;
        _isControl = false;
        base.Hide(isAnim);

        if (!isControl) { return; }

        // A dig waits paused for this dialog, so closing it without the reward lets the dig go on.
        if (_isDig && !_isRewarded)
        {
            GameReference.Instance.ResearchDialog.OnRewardClose();
        }
        _isDig = false;
    }

    protected void UpdateView()
    {
        GameResource res = GameResource.Instance;
        if (_isDig)
        {
            _unitRdr.Renderer.sprite = res.RewardUnitDigSpr;
        }
        else if (Type == RewardType.ROULETTE)
        {
            _unitRdr.Renderer.sprite = res.RewardUnitRouletteSpr;
        }
        else
        {
            _unitRdr.Renderer.sprite = res.RewardUnitCustomerSpr;
        }

        // The roulette has no amount; the others show "+amount".
        if (!_isDig && Type == RewardType.ROULETTE)
        {
            _amountTxt.Hide(false);
        }
        else
        {
            _amountTxt.Show(false);
            _amountTxt.Text = string.Format("+{0}", _amount);
        }
    }

    //--------------------------------------------------
    // Event
    //--------------------------------------------------

    /// <summary>
    /// OK button (and the shop's roulette, with Type set): plays the video ad, then gives the
    /// reward. Upgraded players get it without a video (AdsManager).
    /// </summary>
    public void OnReward()
    {
        if (_isPlaying) { return; }

        // The reward is fixed now, so closing the dialog during the video changes nothing.
        bool isDig = _isDig;
        RewardType type = Type;
        int amount = _amount;

        if (isDig && _isFree)
        {
            OnVideoEnd(true, isDig, type, amount);
            return;
        }

        _isPlaying = true;
        _okBtn.BtnControllable = false;
        AdsManager.Instance.Video.Show((isWatched) =>
        {
            _isPlaying = false;
            OnVideoEnd(isWatched, isDig, type, amount);
        });
    }

    /// <summary>
    /// A skipped or failed video leaves the dialog open to try again or close.
    /// </summary>
    protected void OnVideoEnd(bool isWatched, bool isDig, RewardType type, int amount)
    {
        if (!isWatched)
        {
            _okBtn.BtnControllable = true;
            return;
        }

        _isRewarded = true;
        if (_isControl) { Hide(true); }

        DataManager dtMgr = DataManager.Instance;
        GameReference gameRef = GameReference.Instance;
        if (isDig)
        {
            gameRef.ResearchDialog.OnRewardSuccess(amount);
            return;
        }

        switch (type)
        {
            case RewardType.VISITOR:
                gameRef.Museum.RunFadeinBus(amount, () =>
                {
                    gameRef.UI.ShowTab2(true);
                });
                break;
            case RewardType.ROULETTE:
                // Taking the roulette starts its cool-down (GameData.GetRouletteSecLeft, IsRoulette).
                dtMgr.Game.UpdateRouletteDate(dtMgr.Network.UtcDateNow);
                dtMgr.Save(DataType.BASE);
                gameRef.RouletteDialog.Show(RouletteType.REWARD, true);
                break;
        }
    }
}
