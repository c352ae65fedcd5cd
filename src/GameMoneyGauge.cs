/*
 * HUD gauge for the player's gold and four item counts, redrawn whenever any of the five reports
 * an update. Init subscribes OnUpdateMoney to all five and draws them without animation, and
 * OnDestroy removes the same handlers. An animated redraw flashes the background if any count
 * changed, and a set gold information flag plays RunInfoUpdate once. RunContract and RunExpand
 * switch the background and the mask between two sizes.
 */
using System;
using UnityEngine;
using Mivera;
using DG.Tweening;

public class GameMoneyGauge : ObjectBase
{
    [SerializeField]
    protected ObjectRenderer _moneyBgRdr;
    [SerializeField]
    protected SpriteMask _mask;
    [Space(10f)]
    [SerializeField]
    protected ScoreText _moneyTxt;
    [SerializeField]
    protected ScoreText _moneyMaxTxt;
    [Space(10f)]
    [SerializeField]
    protected ScoreText _ticketTxt;
    [SerializeField]
    protected ScoreText _drinkTxt;
    [SerializeField]
    protected ScoreText _oilTxt;
	[SerializeField]
	protected ScoreText _radarTxt;
    [Space(10f)]
    [SerializeField]
    protected ObjectRenderer _upRdr;

	protected Tween _moneyBgTw;

    private Vector2 _bgContract = new Vector2(80, 30);
    private Vector2 _bgExpand = new Vector2(80, 96);
    private float _maskContract;
    /// <summary>
    /// _maskContract is never assigned, so contracting scales the mask to 0 on the y axis.
    /// </summary>
    private float _maskExpand = 1.32f;

	// 아이템
	private LongAmountData _ticketItemDt;
	private LongAmountData _drinkItemDt;
	private LongAmountData _oilItemDt;
	private LongAmountData _radarItemDt;

    public Vector3 CatchPosition
    {
        get
        {
            return this.transform.position + new Vector3(-28, 0, 0);
        }
    }
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }
		
		DataManager dataMgr = DataManager.Instance;
		_ticketItemDt = dataMgr.Player.GetItem(ItemId.BUS);
		_drinkItemDt = dataMgr.Player.GetItem(ItemId.DRINK);
		_oilItemDt = dataMgr.Player.GetItem(ItemId.OIL);
		_radarItemDt = dataMgr.Player.GetItem(ItemId.RADAR);

		_moneyTxt.Init();
		_moneyMaxTxt.Init();
		_ticketTxt.Init();
		_drinkTxt.Init();
		_oilTxt.Init();
		_radarTxt.Init();

		dataMgr.GoldAmount.OnUpdate += OnUpdateMoney;
		_ticketItemDt.OnUpdate += OnUpdateMoney;
		_drinkItemDt.OnUpdate += OnUpdateMoney;
		_oilItemDt.OnUpdate += OnUpdateMoney;
		_radarItemDt.OnUpdate += OnUpdateMoney;

        _moneyMaxTxt.Hide(false);
        _upRdr.Hide(false);

        UpdateView(false);
        RunContract(false);
        return true;
    }
    public void OnDestroy()
    {
        DataManager dataMgr = DataManager.Instance;
        dataMgr.GoldAmount.OnUpdate -= OnUpdateMoney;
		_ticketItemDt.OnUpdate -= OnUpdateMoney;
		_drinkItemDt.OnUpdate -= OnUpdateMoney;
		_oilItemDt.OnUpdate -= OnUpdateMoney;
		_radarItemDt.OnUpdate -= OnUpdateMoney;
    }

    protected void UpdateView(bool isAnim)
    {
		DataManager dataMgr = DataManager.Instance;

		Func<ScoreText, LongAmountData, bool> setFunc = (ScoreText txt, LongAmountData amountDt)=>{
			// The displayed value is truncated to a whole number before the comparison, so only a
			// real change in the amount animates the text and returns true.
			if((long)txt.Value != amountDt.Amount){
				txt.UpdateView(amountDt.Amount, true);
				return true;
			}
			return false;
		};


		try
		{
			// Any running flash is stopped first, so a new update restarts it.
			if (_moneyBgTw != null){
				_moneyBgTw.Kill(false);
				_moneyBgTw = null;
			}
			
			if (isAnim){
				bool isUp = false;
				// setFunc comes before the ||, so every text is updated even after an earlier one
				// returned true; in the reverse order the || would short-circuit and skip the
				// rest.
				isUp = setFunc(_moneyTxt, dataMgr.GoldAmount) || isUp;
				isUp = setFunc(_ticketTxt, _ticketItemDt) || isUp;
				isUp = setFunc(_drinkTxt, _drinkItemDt) || isUp;
				isUp = setFunc(_oilTxt, _oilItemDt) || isUp;
				isUp = setFunc(_radarTxt, _radarItemDt) || isUp;

				if(isUp)
				{
					// The flash writes the shared material, so every renderer using it flashes;
					// the colour rate jumps to 0.3 and eases back to 0 over 0.4 s.
					_moneyBgRdr.Renderer.sharedMaterial.SetFloat("_ColorRate", 0.3f);
					_moneyBgTw = _moneyBgRdr.Renderer.sharedMaterial.DOFloat(0f,"_ColorRate", 0.4f);
				}
			}
			else{
				_moneyTxt.UpdateView(dataMgr.GoldAmount.Amount, false);
				_ticketTxt.UpdateView(_ticketItemDt.Amount, false);
				_drinkTxt.UpdateView(_drinkItemDt.Amount, false);
				_oilTxt.UpdateView(_oilItemDt.Amount, false);
				_radarTxt.UpdateView(_radarItemDt.Amount, false);
			}
		}catch(Exception e){
			// Exceptions are only logged, so the information check below still runs.
			Debug.Log(e.ToString());
		}
		

		if(dataMgr.GoldAmount.Info.Type != InformationType.NONE){
			RunInfoUpdate();
			// Clearing the flag makes the sequence play only once for each flagged update.
			dataMgr.GoldAmount.Info.Type = InformationType.NONE;
		}
    }

    public void RunContract(bool isAnim)
    {
        SpriteRenderer rdr = _moneyBgRdr.Renderer;
        if (isAnim)
        {
			rdr.DOSize(_bgContract, 0.5f);
            _mask.transform.DOScaleY(_maskContract, 0.5f);
        }
        else
        {
			rdr.size = _bgContract;
            _mask.transform.ScaleY(_maskContract);
        }
    }
    public void RunExpand(bool isAnim)
    {
        SpriteRenderer rdr = _moneyBgRdr.Renderer;
        if (isAnim)
        {
			rdr.DOSize(_bgExpand, 0.5f);
            _mask.transform.DOScaleY(_maskExpand, 0.5f);
        }
        else
        {
			rdr.size = _bgExpand;
            _mask.transform.ScaleY(_maskExpand);
        }
    }

    protected void RunInfoUpdate()
    {
		SpriteRenderer rdr = _moneyBgRdr.Renderer;

		// Timeline: grow to 80x40 over 0.5 s, pause 0.2 s, show the arrow and the maximum, hold
		// about 5 s, hide them, pause 0.2 s, then shrink to the contracted size, about 6.4 s in
		// all.
		Sequence seq = DOTween.Sequence();

        seq.Append(rdr.DOSize(new Vector2(80f, 40f), 0.5f));
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() => 
        {
            _upRdr.Show(false);
            _moneyMaxTxt.Show(false);
            _moneyMaxTxt.FormatString = "/{0:0}";
            // The first call sets the maximum text at once, and the second animates from there to
            // the new value.
            _moneyMaxTxt.UpdateView(1000000f, false);
            _moneyMaxTxt.UpdateView(2000000f);
        });
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            _moneyMaxTxt.UpdateView(2000000f);
        });
        seq.AppendInterval(4.5f);
        seq.AppendCallback(() =>
        {
            _moneyMaxTxt.Hide(false);
            _upRdr.Hide(false);
        });
        seq.AppendInterval(0.2f);

        seq.Append(rdr.DOSize(_bgContract, 0.5f));
    }

	protected void OnUpdateMoney(Data dt)
	{
		UpdateView(true);
	}
}
