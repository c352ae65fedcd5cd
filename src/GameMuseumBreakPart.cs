/*
 * Switches one piece of scenery between a "before" child and an "after" child, either instantly or
 * through a faded crossover. Init(parent) sets the parent so that two fade materials can be cloned
 * from its FadeMat. It then finds the children named before and after and records each sprite
 * renderer with its original material and color. After-renderers whose material name contains
 * "overlay" go to a separate list. The animated path swaps in the cloned materials and tweens
 * their _ColorRate and alpha in a DOTween sequence. When it completes, it restores the original
 * materials and reapplies the status without animation.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;


/// <summary>
/// 博物館破片
/// </summary>
public class GameMuseumBreakPart : ObjectBase {
	//============================================================
	// Struct
	//============================================================
	public struct PartEntity {
		public SpriteRenderer	Renderer;
		public Material			MaterialDef;
		public Color 			ColorDef;

		public static PartEntity Create( SpriteRenderer rdr, Material mat, Color clr ) {
			return new PartEntity() {
				Renderer = rdr,
				MaterialDef = mat,
				ColorDef = clr
			};
		}
	}
	//============================================================
	// Field
	//============================================================
	protected GameMuseumBreak	_parent;
	protected Transform			_before;
	protected Transform			_after;
	/// <summary>
	/// These are copies of the parent's FadeMat, one for all before renderers and one for all after
	/// renderers. Tweening them therefore moves each group together without touching the parent's
	/// material.
	/// </summary>
	protected Material			_beforeMat;
	protected Material			_afterMat;
	[SerializeField]
	protected MuseumBreakStatus _status = MuseumBreakStatus.BEFORE;
	/// <summary>
	/// The parent shows this part as after once its level is at least this value.
	/// </summary>
	[SerializeField]
	protected int				_level = 1;
	protected List<PartEntity>	_beforeList = new List<PartEntity>();
	protected List<PartEntity>	_afterList = new List<PartEntity>();
	/// <summary>
	/// This list is filled only from the after child. Overlay renderers under before are not
	/// recorded in any list.
	/// </summary>
	protected List<PartEntity>	_overlayList = new List<PartEntity>();
	protected List<GameDust>	_dustList = new List<GameDust>();

	//============================================================
	// Public
	//============================================================
	public MuseumBreakStatus Status {
		get { return _status; }
	}
	public int Level {
		get { return _level; }
	}

	//------------------------------------------------------------
	// 初期化
	//------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public override bool Init() {
		// The parameterless Init fails until a parent has been set, so callers go through
		// Init(parent).
		if( _parent == null ) {
			return false;
		}

		if( !base.Init() ) {
			return false;
		}

		_beforeMat	= new Material( _parent.FadeMat );
		_afterMat	= new Material( _parent.FadeMat );
		// Passing true includes inactive children, so before or after is found even while hidden.
		// The renderer lookups below omit the flag, so they collect only active renderers.
		Transform[] transList = GetComponentsInChildren<Transform>( true );
		for( int i = 0; i < transList.Length; i++ ) {
			// Names are lowercased, so "Before" also matches. If several children share a name,
			// the last one found is kept, and each one's renderers are added to the same list.
			string name = transList[i].gameObject.name.ToLower();

			// before
			if( name == "before" ) {
				_before = transList[i];

				// レンダラー取得
				SpriteRenderer[] rdrList = _before.GetComponentsInChildren<SpriteRenderer>();
				for( int j = 0; j < rdrList.Length; j++ ) {
					var rdr = rdrList[j];
					// IndexOf returns -1 when "overlay" is absent, so this keeps only non-overlay
					// renderers.
					if( rdrList[j].sharedMaterial.name.ToLower().IndexOf( "overlay" ) <= -1 ) {
						_beforeList.Add( PartEntity.Create( rdr, rdr.sharedMaterial, rdr.color ) );
					}
				}
			}
			// after
			else if( name == "after" ) {
				_after = transList[i];

				// レンダラー取得
				SpriteRenderer[] rdrList = _after.GetComponentsInChildren<SpriteRenderer>();
				for( int j = 0; j < rdrList.Length; j++ ) {
					var rdr = rdrList[j];
					if( rdrList[j].sharedMaterial.name.ToLower().IndexOf( "overlay" ) <= -1 ) {
						_afterList.Add( PartEntity.Create( rdr, rdr.sharedMaterial, rdr.color ) );
					} else {
						_overlayList.Add( PartEntity.Create( rdr, rdr.sharedMaterial, rdr.color ) );
					}
				}
			}
		}

		// A missing child is only logged. Init still returns true, and later code null-checks both
		// children.
		if( _before == null ) {
			Debug.LogErrorFormat( "GameMuseumBreakPart: {0}でbeforeが存在していません。", gameObject.name );
		}
		if( _after == null ) {
			Debug.LogErrorFormat( "GameMuseumBreakPart: {0}でafterが存在していません。", gameObject.name );
		}

		// Dust取得
		GameDust[] dustList = GetComponentsInChildren<GameDust>( true );
		_dustList.AddRange( dustList );

		// 状態に合った見た目更新
		UpdateView( Status, false );

		return true;
	}



	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public bool Init( GameMuseumBreak parent ) {
		// The parent is stored before Init, because Init clones the parent's FadeMat.
		_parent = parent;
		return Init();
	}

	//------------------------------------------------------------
	// 見た目更新
	//------------------------------------------------------------
	/// <summary>
	/// 見た目更新
	/// </summary>
	/// <param name="isAnim"></param>
	public void UpdateView( bool isAnim ) {
		UpdateView( Status, isAnim );
	}

	/// <summary>
	/// All before renderers receive the one _beforeMat instance, and all after renderers receive
	/// _afterMat.
	/// </summary>
	protected void SetFadeMaterial() {
		for( int i = 0; i < _beforeList.Count; i++ ) {
			_beforeList[i].Renderer.material = _beforeMat;
		}
		for( int i = 0; i < _afterList.Count; i++ ) {
			_afterList[i].Renderer.material = _afterMat;
		}
	}
	/// <summary>
	/// Restores each renderer's material as recorded in Init.
	/// </summary>
	protected void SetDefMaterial() {
		for( int i = 0; i < _beforeList.Count; i++ ) {
			_beforeList[i].Renderer.material = _beforeList[i].MaterialDef;
		}
		for( int i = 0; i < _afterList.Count; i++ ) {
			_afterList[i].Renderer.material = _afterList[i].MaterialDef;
		}
	}

	/// <summary>
	/// 状態の設定
	/// </summary>
	/// <param name="status"></param>
	public void UpdateView( MuseumBreakStatus status, bool isAnim ) {
		// An animated call to the current status does nothing. A non-animated call always
		// reapplies the visibility.
		if( isAnim && _status == status ) {
			return;
		}

		_status = status;

		// 演出あり
		if( isAnim ) {
			// Both children are shown so that the crossover can draw them on top of each other.
			if( _before != null ) {
				_before.gameObject.SetActive( true );
			}
			if( _after != null ) {
				_after.gameObject.SetActive( true );
			}

			// フェード用のマテリアルに変更
			SetFadeMaterial();

			// フェード用のマテリアル設定
			UpdateMaterial( _beforeMat, 0.0f, 1.0f );
			UpdateMaterial( _afterMat, 1.0f, 0.0f );
			for( int i = 0; i < _afterList.Count; i++ ) {
				// After sprites are tinted white, keeping their own alpha, so that the tween at
				// the end can bring back their recorded colors.
				_afterList[i].Renderer.color = new Color( 1.0f, 1.0f, 1.0f, _afterList[i].ColorDef.a );
			}
			for( int i = 0; i < _overlayList.Count; i++ ) {
				_overlayList[i].Renderer.Alpha( 0.0f );
			}

			// Stage one (0 to 1 s): before's colorRate rises to 1 while after's alpha rises to 1.
			// Stage two (1 to 2 s): before's alpha falls to 0 while after's colorRate falls to 0.
			// The same crossover plays for either target status, and the final visibility is set
			// in OnComplete.
			Sequence seq = DOTween.Sequence();

			// before→after→before
			seq.Append(
				DOVirtual.Float(
					0.0f,
					1.0f,
					1.0f,
					( float value ) => {
						UpdateMaterial( _beforeMat, value, 1.0f );
						UpdateMaterial( _afterMat, 1.0f, value );
					}
				)
			);
			seq.Append(
				DOVirtual.Float(
					1.0f,
					0.0f,
					1.0f,
					( float value ) => {
						UpdateMaterial( _beforeMat, 1.0f, value );
						UpdateMaterial( _afterMat, value, 1.0f );
					}
				).OnComplete(
					() => {
						for( int i = 0; i < _afterList.Count; i++ ) {
							var item = _afterList[i];
							// Once stage two ends, each after sprite tweens from white back to its
							// recorded color over 0.5 s.
							item.Renderer.DOColor( item.ColorDef, 0.5f );
						}
					}
				)
			);
			// Join aligns this call with the start of stage two, so it fires half a second in. The
			// true argument makes the delay ignore the time scale.
			seq.Join( DOVirtual.DelayedCall( 0.5f, () => {
					for( int i = 0; i < _overlayList.Count; i++ ) {
						var item = _overlayList[i];
						seq.Join( item.Renderer.DOFade( item.ColorDef.a, 1.0f ) );
					}
				}, true
			));
			// Restores the original materials, then calls the non-animated path, which hides the
			// child that does not match the status.
			seq.OnComplete( () => {
				// デフォルトマテリアルに戻す
				SetDefMaterial();

				// 状態適用
				UpdateView( status, false );						
			} );

			// それに合ったDust表示
			for( int i = 0; i < _dustList.Count; i++ ) {
				_dustList[i].Show( false );
			}
		}
		// 演出なし
		else {
			// Without animation, only the activation of the two children changes. Materials and
			// colors are left as they are.
			switch( _status ) {
			// 修復前の状態表示
			case MuseumBreakStatus.BEFORE:
				{
					// 修復前のオブジェクト表示
					if( _before != null ) {
						_before.gameObject.SetActive( true );
					}

					// 修復後のオブジェクト非表示
					if( _after != null ) {
						_after.gameObject.SetActive( false );
					}
				}
				break;
			// 修復後の状態表示
			case MuseumBreakStatus.AFTER:
				{
					// 修復前のオブジェクト非表示
					if( _before != null ) {
						_before.gameObject.SetActive( false );
					}

					// 修復後のオブジェクト表示
					if( _after != null ) {
						_after.gameObject.SetActive( true );
					}
				}
				break;
			}
		}
	}
	/// <summary>
	/// colorRate is clamped to 0 to 1 and written to _ColorRate. Only the alpha of _Color is
	/// replaced, and its RGB is kept. A null material is ignored.
	/// </summary>
	protected void UpdateMaterial( Material mat, float colorRate, float a ) {
		if( mat == null ) {
			return;
		}

		Color col = mat.GetColor( "_Color" );
		col.a = a;
		mat.SetFloat( "_ColorRate", Mathf.Clamp01( colorRate ) );
		mat.SetColor( "_Color", col );
	}
}
