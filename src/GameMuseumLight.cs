/*
 * Holds a serialized list of light sprite renderers. Its Init adds nothing to the base
 * initialization and simply reports ObjectBase's result.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 博物館ライトクラス
/// </summary>
public class GameMuseumLight : ObjectBase {
	//============================================================
	// SerializedField
	//============================================================
	[SerializeField]
	protected List<SpriteRenderer>	_lightList = new List<SpriteRenderer>();
	//============================================================
	// Public
	//============================================================
	//------------------------------------------------------------
	// Init
	//------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	public override bool Init() {
		// Initialization fails exactly when the base class fails.
		if( !base.Init() ) {
			return false;
		}

		return true;
	}
}
