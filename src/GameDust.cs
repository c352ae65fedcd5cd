/*
 * A dust object that hides itself once its base initialisation succeeds.
 */
using Mivera;
using DG.Tweening;
using UnityEngine;

public class GameDust : ObjectBase {
	
	public override bool Init() {
		if(!base.Init()) return false;
		
		Hide(false);

		return true;
	}
}
