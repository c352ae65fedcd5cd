/*
 * Shows a box holding a result fossil, with fading show and hide and a cover that can open. Create
 * instantiates the prefab and initialises it with the fossil. Hide waits out its 0.5s fade before
 * the base hide runs. Call InitCover to close the cover, then RunRelease to open it.
 */
using UnityEngine;
using DG.Tweening;

public class GameResultBox : ObjectBase
{
	[SerializeField]
	protected SpriteRenderer _coverRdr = null;

	public GameResearchFossilBase Fossil
	{
		get;
		protected set;
	}

	protected Tween _tw = null;

	//----- method -----

	public static GameResultBox Create(GameResearchFossilBase fossil, Transform parent)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/World/GameResultBoxPrefab"), parent.transform);
		GameResultBox comp = obj.GetComponent<GameResultBox>();
		
		comp.Init(fossil);
		
		return comp;
	}

	public override bool Init()
	{
		// 化石の設定が必須
		if(Fossil == null) { return false; }

		if(!base.Init()) { return false; }

		return true;
	}
	public bool Init(GameResearchFossilBase fossil)
	{
		Fossil = fossil;

		return Init();
	}

	public override void Show(bool isAnim)
	{
		base.Show(isAnim);

		// 画像全部出す
		SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>(true);
		for(int i = 0; i < rdrArr.Length; ++i)
		{
			if(isAnim)
			{
				rdrArr[i].Alpha(0f);
				rdrArr[i].DOFade(1f, 0.5f);
			}
			else
			{
				rdrArr[i].Alpha(1f);
			}
		}
	}
	
	public override void Hide(bool isAnim)
	{
		if(isAnim)
		{
			// 画像全部消す
			SpriteRenderer[] rdrArr = GetComponentsInChildren<SpriteRenderer>(true);
			for(int i = 0; i < rdrArr.Length; ++i)
			{
				rdrArr[i].DOFade(0f, 0.5f);
			}
			
			// 消去時間おく
			DOVirtual.DelayedCall(0.5f, delegate()
			{
				base.Hide(isAnim);
			}, false);
		}
		else
		{
			base.Hide(isAnim);
		}
	}

	public void InitCover()
	{
		// ふた
		_coverRdr.transform.LocalPositionY(8.5f);
		_coverRdr.Alpha(1f);
	}

	public void RunRelease(bool isAnim)
	{
		// Any earlier cover tween is cleared first so a new release does not run alongside it.
		_tw.Clear();
		_tw = null;

		if(isAnim)
		{
			// ふた消える
			Sequence seq = DOTween.Sequence();
			// SetRelative lifts the cover 12 units above wherever it is, for example from 8.5
			// after InitCover up to 20.5, while it fades out.
			seq.Append(_coverRdr.transform.DOLocalMoveY(12f, 0.2f).SetRelative());
			seq.Join(_coverRdr.DOFade(0f, 0.2f));
			_tw = seq;

			// サウンド
			SoundManager.Instance.PlaySound(SoundType.ContainerOpen);
		}
		else
		{
			_coverRdr.Alpha(0f);
		}
	}
}
