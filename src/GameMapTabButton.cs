/*
 * Tab button that shows or hides an extra label when it moves to the front or back, doing nothing
 * if it is already in that state.
 */
using System;
using UnityEngine;
using Mivera;

public class GameMapTabButton : GameTabButton
{
	[SerializeField]
	protected ObjectRenderer _point2Lbl;
	[Space(10f)]
	public StandType Type = StandType.TYPE_2;

	public override void RunFront(bool isAnim)
	{
		if(_state == TabButtonState.FRONT){
			return;
		}
		
		_point2Lbl.Show(isAnim);

		base.RunFront(isAnim);
	}
	public override void RunBack(bool isAnim)
	{
		if(_state == TabButtonState.BACK){
			return;
		}

		_point2Lbl.Hide(isAnim);

		base.RunBack(isAnim);
	}
}
