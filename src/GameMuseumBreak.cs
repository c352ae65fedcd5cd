/*
 * Drives a set of break parts from one level value. Each part whose Level is at or below the
 * stored level shows its after state, and the rest show their before state. Init must run first so
 * each part is bound to this object and collects its renderers. The UpdateView overloads pass from
 * a display, to an integer level, to the per-part loop. One break sound plays per animated update
 * when at least one part changed state.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;


/// <summary>
/// 博物館破損クラス
/// </summary>
public class GameMuseumBreak : ObjectBase {
	//============================================================
	// SerializedField
	//============================================================
	[SerializeField]	private Material	_defMat;
	[SerializeField]	private Material	_fadeMat;

	//============================================================
	// Field
	//============================================================
	protected int                   _lv;
	[SerializeField]
	protected List<GameMuseumBreakPart> _partList = new List<GameMuseumBreakPart>();

	//============================================================
	// Public
	//============================================================
	/// <summary>
	/// DefaultMaterial
	/// </summary>
	public Material DefaultMat {
		get { return _defMat; }
	}
	/// <summary>
	/// FadeMaterial
	/// </summary>
	public Material FadeMat {
		get { return _fadeMat; }
	}

	//------------------------------------------------------------
	// Init
	//------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	public override bool Init() {
		if( !base.Init() ) {
			return false;
		}

		for( int i = 0; i < _partList.Count; i++ ) {
			// Each part clones this object's FadeMat during its own Init, so the fade material
			// must be assigned before Init runs.
			_partList[i].Init( this );
		}

		return true;
	}

	/// <summary>
	/// 最新のディスプレイの変化からビュー更新
	/// </summary>
	/// <param name="newestDisp"></param>
	/// <param name="isAnim"></param>
	public void UpdateView( GameDisplay newestDisp, bool isAnim ) {
		// A null display, or one whose Data.IsRelease is false, gives level 0, so every part with
		// Level 1 or more shows its before state. For example, a released display with Id 3 moves
		// parts of Level 1 to 3 to after.
		int lv = ( newestDisp != null && newestDisp.Data.IsRelease ) ? newestDisp.Data.Id : 0;
		UpdateView( lv, isAnim );
	}

	//------------------------------------------------------------
	// 見た目更新
	//------------------------------------------------------------
	/// <summary>
	/// 見た目更新
	/// </summary>
	/// <param name="lv"></param>
	/// <param name="isAnim"></param>
	public void UpdateView( int lv, bool isAnim ) {
		// The level is stored so that UpdateView(bool) can reapply it later without a display.
		_lv = lv;

		UpdateView( isAnim );
	}

	/// <summary>
	/// 見た目更新
	/// </summary>
	/// <param name="isAnim"></param>
	public void UpdateView( bool isAnim ) {
		bool isBreakSound = false;
		for( int i = 0; i < _partList.Count; i++ ) {
			var beforeStatus = _partList[i].Status;
			// The comparison is inclusive: a part of Level 2 turns to after once the level reaches
			// 2.
			var currentStatus = _partList[i].Level <= _lv ? MuseumBreakStatus.AFTER : MuseumBreakStatus.BEFORE;
			_partList[i].UpdateView( currentStatus, isAnim );
			// The status is read before the part is updated, so the change can be detected. A
			// non-animated update never plays the sound.
			if( isAnim && beforeStatus != currentStatus ) {
				isBreakSound = true;
			}
		}

		if( isBreakSound ) {
			SoundManager.Instance.PlaySound( SoundType.CleanBreak, false );
		}
	}
}
