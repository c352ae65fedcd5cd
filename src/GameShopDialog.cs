/*
 * Runs the shop dialog for either the museum or dig mode: Show enables every item button for the
 * mode, expands the money gauge and starts a 0.1 s poll that shows the roulette cooldown. Hide
 * stops the poll, contracts the gauge and, in dig mode, brings back the research footer.
 * _isControl pairs Show and Hide so this cleanup runs only after a Show. OnRoulette opens the
 * reward dialog only when the cooldown is over.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameShopDialog : GameFrameDialog
{
	[SerializeField] protected GameStarter _starter;
	
	[Space(10.0f)]
	
	[SerializeField] public Cover _purchaseCover;

	[Space(10.0f)]

	[SerializeField] protected ObjectBase _purchaseGrp;

	[SerializeField] protected ObjectBase _adsGrp;
	
	[Space(10.0f)]
	
	[SerializeField] protected WorldText      _rouletteTimeTxt;
	[SerializeField] protected ObjectRenderer _rouletteTimeBgRdr;
	[SerializeField] protected WorldButton    _rouletteBtn;
	
	
	
	/// <summary>
	/// Remembered between openings; the bool-only Show reopens in the last mode.
	/// </summary>
	protected ItemUseType _useType = ItemUseType.MUSEUM;
	protected List<GameItemButton> _itemBtnList = new List<GameItemButton>();
	
	protected bool _isControl = false;
	
	
	protected Tween _gaugeTw;
	protected Tween _rouletteTimeTw;
	
	
	
	
	public override bool Init ()
	{
		if( !base.Init() ){ return false; }
		
		// The true argument also collects inactive item buttons, so hidden ones are updated in
		// Show.
		GameItemButton[] itemBtns = GetComponentsInChildren<GameItemButton>(true);
		_itemBtnList.AddRange( itemBtns );

		OnPurchaseEnd();
	
		return true;
	}
	
	
	
	protected void OnDestroy ()
	{
		_rouletteTimeTw.Clear( false );
	}
	
	
	
	

	public override void Show (bool isAnim)
	{
		Show( _useType, isAnim );
		_purchaseCover.Hide( false );
	}
	public void Show (ItemUseType useType, bool isAnim)
	{
		_useType = useType;

		// Sets the frame's slide-in start offset before base.Show uses it.
		_frameFadeinPosY = -30.0f;
		base.Show( isAnim );
		
		DataManager dtMgr = DataManager.Instance;
	
		_isControl = true;
		
		for( int i=0; i<_itemBtnList.Count; i++ ){
			_itemBtnList[i].BtnControllable = true;
			_itemBtnList[i].UpdateView( _useType );
		}
		
		_purchaseGrp.Hide( false );
		// The ads group takes the purchase group's Y, so it fills the spot the hidden purchase
		// group leaves.
		_adsGrp.transform.LocalPositionY( _purchaseGrp.transform.localPosition.y );
		UpdateAdsView();
		
		_gaugeTw.Clear( false );
	
		GameReference.Instance.UI.MoneyGauge.RunExpand( true );
		
		if( _useType == ItemUseType.DIG ){
			// In dig mode the research footer is hidden while the shop is open and shown again in
			// Hide.
			GameReference.Instance.ResearchDialog.HideFooter( true );
		}

		dtMgr.Game.ItemInfoType.Value = InformationType.NONE;
		
	}
	public override void Hide (bool isAnim)
	{
		if( _isControl ){
			if( _useType == ItemUseType.MUSEUM ){
			} else if( _useType == ItemUseType.DIG ){
				GameReference.Instance.ResearchDialog.ShowFooter( true );
			}

			_rouletteTimeTw.Clear( false );
			
			_gaugeTw.Clear( false );
			if( isAnim ){
				// The gauge contracts 0.3 s later when animated, after the dialog has started
				// closing.
				_gaugeTw = DOVirtual.DelayedCall( 0.3f, () => {
					GameReference.Instance.UI.MoneyGauge.RunContract( true );
				});
			} else {
				GameReference.Instance.UI.MoneyGauge.RunContract( false );
			}
		}
		_isControl = false;
		
		base.Hide( isAnim );
	}
	
	
	public void ShowPurchaseCover ()
	{
		// The cover is not shown over a closed shop.
		if( !Visible ){ return; }
		_purchaseCover.Show( true );
	}
	public void HidePurchaseCover ()
	{
		_purchaseCover.Hide( true );
	}
	
	public void UpdateView ()
	{
		_starter.UpdateView();
	}
	protected void UpdateAdsView ()
	{
		_rouletteTimeTw.Clear( false );
		// Polls every 0.1 s and loops until Hide, OnDestroy or the next call clears it.
		_rouletteTimeTw = DOVirtual.DelayedCall( 0.1f, () => {
			int rouletteSecLeft = DataManager.Instance.Game.GetRouletteSecLeft();
			if( 0 < rouletteSecLeft ){
				_rouletteTimeBgRdr.Show( false );
				_rouletteBtn.transform.LocalPositionY( 5.0f );
				_rouletteBtn.BtnEnable = false;
				// Shows the remaining cooldown as minutes and seconds, e.g. 125 seconds shows as
				// 02:05.
				_rouletteTimeTxt.Text = string.Format( "{0:00}:{1:00}", Mathf.FloorToInt(rouletteSecLeft/60), rouletteSecLeft%60 );
			} else {
				_rouletteTimeBgRdr.Hide( false );
				_rouletteBtn.transform.LocalPositionY( 0.0f );
				_rouletteBtn.BtnEnable = true;
			}
		});
		_rouletteTimeTw.SetLoops(-1);
	}
	
	

	public void OnPurchaseEnd ()
	{
		HidePurchaseCover();
	}
	
	
	public void OnRoulette ()
	{
		int rouletteSecLeft = DataManager.Instance.Game.GetRouletteSecLeft();
		// A press during the cooldown is ignored.
		if( 0 < rouletteSecLeft ){ return; }
		
		GameReference.Instance.RewardDialog.Type = RewardType.ROULETTE;
		GameReference.Instance.RewardDialog.OnReward();
		// Restarts the poll so the button picks up the new cooldown.
		UpdateAdsView();
		_rouletteBtn.SoundStatus = ButtonSoundStatus.CLICK;
	}
	
}
