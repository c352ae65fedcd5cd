/*
 * Shows the sell confirmation for one display's owned fossil and, on OK, sells it, adds its price
 * to the gold total and saves, then sends a money-bag effect to the gauge before closing. Show
 * must be called with the display data; the bool-only overload only logs an exception and opens
 * nothing.
 */
using UnityEngine;
using DG.Tweening;

public class GameSellDialog : GameFrameDialog
{
	[SerializeField] protected Animator _anim;
	[SerializeField] protected WorldText _sellPriceTxt;
	[SerializeField] protected WorldButton _sellBtn;
	
	
	
	
	
	protected DisplayData _displayDt;
	
	
	public override void Show (bool isAnim)
	{
		Debug.LogException( new System.Exception("GameSellDialog: Show (DisplayData dt, bool isAnim)を利用してください。") );
	}
	public void Show (DisplayData dt, bool isAnim)
	{
		base.Show( isAnim );
		_displayDt = dt;
		// Without an owned fossil the dialog still opens, but no animation or price is set.
		if( _displayDt == null || _displayDt.Own == null ){ return; }
		Mivera.Utils.Play( _anim, "Sell", 0.0f );
		
		DOVirtual.DelayedCall( ShowDuration, () => {
			Mivera.Utils.Play( _anim, "Sell", 1.0f );
		});
		
		UpdateView( _displayDt.Own.Target );
	}
	public override void Hide (bool isAnim)
	{
		if( _anim != null ){ Mivera.Utils.Stop( _anim ); }
		base.Hide( isAnim );
	}




	
	protected void UpdateView (FossilData fossilDt)
	{
		int price = fossilDt.SellPrice;
		
		_sellPriceTxt.Text = string.Format( "+{0}", price.ToString() );

		
		
		GameReference.Instance.Tutorial.ShowTutorial( 5 );
	}
	
	
	
	
	
	public GameMoney CreateMoney (int gold, Transform parent)
	{
		GameMoney money = GameMoney.Create( gold, MoneyType.MONEY_BAG, parent );
		money.Init();
		return money;
	}
	
	
	public void OnOk (WorldButton btn)
	{
		if( _displayDt == null || _displayDt.Own == null ){
			btn.SoundStatus = ButtonSoundStatus.BEEP;
			return;
		}
		
		// The price is read before Sell and before Own is cleared, since the fossil is no longer
		// reachable afterwards.
		int gold = _displayDt.Own.Target.SellPrice;
		
		if( _displayDt.Own.Sell() ){
			_displayDt.Own = null;
			
			DataManager.Instance.GoldAmount.Add( gold, false, false );
			DataManager.Instance.Save( DataType.BASE );
			GameReference.Instance.DisplayStatusDialog.UpdateView( true );
		}
		

		// The money effect plays even if Sell fails, and the dialog hides only when it reaches the
		// gauge.
		GameMoney money = CreateMoney( 0, GameReference.Instance.OverlayTf );
		money.Sorting.UpdateLayer( SortingLayerName.UI, MaskInteraction.None );
		money.Sorting.AddOrder( 100 );
		money.transform.position = _sellPriceTxt.transform.position + new Vector3( -8.0f, 0.0f, 0.0f );
		Vector3 catchPos = GameReference.Instance.UI.MoneyGauge.CatchPosition;
		money.RunCleanAndCatch( catchPos, () => {
			Hide( true );
		});
	}
}
