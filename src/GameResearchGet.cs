/*
 * Acts as a container that receives a fossil during research. UpdateView swaps the container and
 * cover sprites for the box type and places the container. RunGet first holds the fossil 12 units
 * above the container. It then parents the fossil under this object, lifts it and fades it out
 * while the cover fades in and slides shut. Init resets Type to STANDARD and calls Clear, which
 * hides the cover and resets IsGet. Call UpdateView before RunGet so the right sprites are in
 * place.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class GameResearchGet : ObjectBase
{
	/// <summary>
	/// Container and cover get new atlas sprites for each box type in UpdateView; ground and shadow
	/// only have their alpha driven by ShowContainer.
	/// </summary>
	[SerializeField]
	protected ObjectRenderer _containerRdr = null;
	[SerializeField]
	protected ObjectRenderer _coverRdr = null;
	[SerializeField]
	protected ObjectRenderer _groundRdr = null;
	[SerializeField]
	protected ObjectRenderer _shadowRdr = null;

	public ResearchBoxType Type
	{
		get;
		protected set;
	}
	public bool IsGet
	{
		get;
		protected set;
	}

	/// <summary>
	/// Set by RunGet and read again inside its delayed callbacks, so it must still point to the
	/// same fossil when they fire.
	/// </summary>
	protected GameResearchFossilBase _fossil = null;

	//----- method -----

	public override bool Init()
	{
		if (!base.Init()) { return false; }

		// Only the stored type is reset here; sprites stay as they are until UpdateView runs.
		Type = ResearchBoxType.STANDARD;

		Clear();

		return true;
	}

	protected void OnDestroy()
	{
		// UpdateView also calls DestroySprites before each new atlas fetch, since
		// SpriteAtlas.GetSprite hands back a copy on every call.
		_containerRdr.DestroySprites();
		_coverRdr.DestroySprites();
	}

	public void UpdateView(ResearchBoxType type, bool isAnim)
	{
		Type = type;

		// STANDARD and PIECE each load their own container and cover sprite pair; PIECE then ends
		// hidden, and any other type is only hidden. ShowContainer runs afterwards for every type.
		switch(Type)
		{
		case ResearchBoxType.STANDARD:
			Show(false);
			_containerRdr.DestroySprites();
			_coverRdr.DestroySprites();
			_containerRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("search_dig_container");
			_coverRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("search_dig_container_cover");
			break;
		case ResearchBoxType.PIECE:
			Show(false);
			_containerRdr.DestroySprites();
			_coverRdr.DestroySprites();
			_containerRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("search_dig_container_special");
			_coverRdr.Renderer.sprite = GameResource.Instance.UIAtlas.GetSprite("search_dig_container_cover_special");
			Hide(false);
			break;
		default:
			Hide(false);
			break;
		}

		ShowContainer(isAnim);
	}

	public void Clear()
	{
		// Hiding the cover here lets RunGet fade it in from nothing on the next get.
		_coverRdr.Hide(false);
		IsGet = false;
	}

	public void RunGet(GameResearchFossilBase fossil)
	{
		_fossil = fossil;

		Show(false);

		Vector3 pos = transform.position;
		// The fossil is held 12 units above the container's world position, for example y 100
		// becomes 112.
		pos.y += 12f;

		if(Type == ResearchBoxType.PIECE)
		{
			Show(false);
		}

		// 位置調整
		_fossil.RunGetStay(pos, 0.6f, delegate()
		{
			// ルート：化石のRemoveを行うと消えるので、親変更して上階層へ組み込む
			_fossil.transform.parent = transform;

			// 化石の表示順変更
			_fossil.Sorting.AddOrder(1191);

			// 化石移動
			Sequence seq = DOTween.Sequence();
			// The fossil rises to local Y 12 over 0.2s after a 0.6s wait, and each child sprite's
			// 0.2s fade to zero is joined to run alongside that rise.
			seq.Append(_fossil.transform.DOLocalMoveY(12f, 0.2f).SetDelay(0.6f));
			SpriteRenderer[] rdresArr = _fossil.GetComponentsInChildren<SpriteRenderer>();
			for(int i = 0; i < rdresArr.Length; ++i)
			{
				seq.Join(rdresArr[i].DOFade(0f, 0.2f));
			}
			
			// コンテナのふた表示
			_coverRdr.Show(false);
			// Cover timeline: it starts at local Y 24 and invisible, fades in over 0.3s after a
			// 0.3s delay, then slides to Y 4 over 0.6s, so the fossil is hidden about 1.2s after
			// the callback starts.
			_coverRdr.transform.LocalPositionY(24f);
			_coverRdr.Renderer.Alpha(0f);
			_coverRdr.Renderer.DOFade(1f, 0.3f).SetDelay(0.3f).OnComplete(delegate()
			{
				// コンテナのふた閉める
				_coverRdr.transform.DOLocalMoveY(4f, 0.6f).OnComplete(delegate()
				{
					_fossil.Hide(false);
				});
				
				// サウンド
				SoundManager.Instance.PlaySound(SoundType.ContainerClose);
			});
		});

		// 宝石出たらコンテナ表示
		if(Type == ResearchBoxType.PIECE)
		{
			// A PIECE container was left hidden by UpdateView; here it drops in with the animated
			// ShowContainer path.
			ShowContainer(true);
		}

		// The flag is set at once, before any of the tweens above have finished.
		IsGet = true;
	}

	protected void ShowContainer(bool isAnim)
	{
		// Animated: the container falls from local Y 14 to 2 in 0.2s, the ground fades in over
		// 0.1s and the shadow over 0.2s. Otherwise all three snap to their end state.
		if(isAnim)
		{
			_containerRdr.transform.LocalPositionY(14f);
			_containerRdr.transform.DOLocalMoveY(2f, 0.2f);

			_groundRdr.Renderer.Alpha(0f);
			_groundRdr.Renderer.DOFade(1f, 0.1f);

			_shadowRdr.Renderer.Alpha(0f);
			_shadowRdr.Renderer.DOFade(1f, 0.2f);
		}
		else
		{
			_containerRdr.transform.LocalPositionY(2f);
			
			_groundRdr.Renderer.Alpha(1f);
			_shadowRdr.Renderer.Alpha(1f);
		}
	}
}
