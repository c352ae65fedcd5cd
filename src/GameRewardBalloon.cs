/*
 * Drives a reward balloon that bobs sideways forever and, when a rare marker renderer exists,
 * flips that marker's visibility every 2s. Init stores the starting local position that the sway
 * is measured from, then starts both loops.
 */
using UnityEngine;
using DG.Tweening;

public class GameRewardBalloon : ObjectBase
{
	[SerializeField]
	protected ObjectRenderer _frameRdr = null;

	[SerializeField]
	protected ObjectRenderer _iconRdr = null;

	[SerializeField]
	protected ObjectRenderer _rareRdr = null;

	protected bool _isToggle = false;

	protected Tween _toggleTw = null;

	protected Tween _moveTw = null;

	protected Vector3 _baseLocalPos = Vector3.zero;

	//----- method -----

	public override bool Init()
	{
		if(!base.Init()) { return false; }

		_baseLocalPos = transform.localPosition;

		UpdateView();

		RunMove();

		return true;
	}

	public void RunMove()
	{
		_moveTw.Clear();

		transform.LocalPositionX(_baseLocalPos.x);

		// 左右に2回揺らして待機
		Sequence seq = DOTween.Sequence();
		// Each cycle is two swings 4 units left and back at 0.3s per leg, then a 2s pause: 1.2s +
		// 2s = 3.2s.
		for(int i = 0; i < 2; ++i)
		{
			seq.Append(transform.DOLocalMoveX(_baseLocalPos.x - 4f, 0.3f).SetEase(Ease.Linear));
			seq.Append(transform.DOLocalMoveX(_baseLocalPos.x, 0.3f).SetEase(Ease.Linear));
		}
		seq.AppendInterval(2f);
		seq.SetLoops(-1);
		_moveTw = seq;
	}

	public void UpdateView()
	{
		_toggleTw.Clear();

		if(_rareRdr != null)
		{
			// The true argument runs the timer on unscaled time, and SetLoops(-1) makes it flip
			// the marker every 2s.
			_toggleTw = DOVirtual.DelayedCall(2f, delegate()
			{
				ToggleView(!_isToggle);
			}, true).SetLoops(-1);
		}
	}

	protected void ToggleView(bool isToggle)
	{
		if(_rareRdr == null) { return; }
		
		_isToggle = isToggle;
		
		if(_isToggle)
		{
			_rareRdr.Show(false);
		}
		else
		{
			_rareRdr.Hide(false);
		}
	}
}
