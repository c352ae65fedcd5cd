/*
 * Represents a coin part found in research that pays out gold. Create instantiates the prefab and
 * sets type, group and amount before Init. Every coin shares one static material whose _ColorRate
 * loops from 0 to 0.5 and back. GetPartAndCatch waits, collects the part and then calls RunCatch.
 * RunCatch flies the coin to the money gauge, adds its amount to gold and removes it.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class GameResearchMoney : GameResearchPartBase
{
	[SerializeField]
	protected Animator _anim = null;

	public int Amount
	{
		get;
		protected set;
	}

	protected BlockDirection _dr = null;	// 生成用保存

	/// <summary>
	/// Static, so one tween and one material are shared by every coin instance.
	/// </summary>
	protected static Tween _sharedMatTw = null;

	protected static Material _sharedMat = null;

	//----- method -----

	public static void ClearMaterial()
	{
		// With _sharedMat null, the next Init calls StartMaterial again using that coin's
		// material.
		_sharedMatTw.Clear();
		_sharedMat = null;
	}

	public static void StartMaterial(Material mat)
	{
		_sharedMat = mat;
		
		// 色変更処理
		Color startC = new Color(0.9764706f, 1f, 0.57254905f);
		_sharedMat.SetColor("_Color", startC);
		_sharedMat.SetFloat("_ColorRate", 0f);
		
		// 再生
		Sequence seq = DOTween.Sequence();
		// Each cycle takes 4s, 2s rising to 0.5 and 2s back to 0, and SetLoops(-1) repeats it
		// forever.
		seq.Append(_sharedMat.DOFloat(0.5f, "_ColorRate", 2f).SetEase(Ease.Linear));
		seq.Append(_sharedMat.DOFloat(0f, "_ColorRate", 2f).SetEase(Ease.Linear));
		seq.SetLoops(-1);
		_sharedMatTw = seq;
	}

	public static GameResearchMoney Create(int amount, GameBlockGroup group, Transform parent)
	{
		// Fields are set before Init so that Init and the base class see the type, direction,
		// group and amount.
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/World/GameResearchMoneyPrefab"), parent.transform);
		GameResearchMoney comp = obj.GetComponent<GameResearchMoney>();

		comp.Type = ResearchPartType.MONEY;
		comp.Direction = new BlockDirection();
		comp.Parent = group;
		
		comp.Amount = amount;

		comp.Init();

		return comp;
	}

	public override bool Init()
	{
		if(!base.Init()) { return false; }

		// Only the first coin to initialise starts the colour tween; later coins reuse the
		// material it set up.
		if(_sharedMat == null)
		{
			StartMaterial(_partRdr.sharedMaterial);
		}

		// マテリアル設定
		_partRdr.material = _sharedMat;

		// アニメは止める
		Mivera.Utils.Play(_anim, "ResearchCoin_Stay", 1f);

		return true;
	}

	public void GetPartAndCatch(float delay, bool isForce)
	{
		// A removed or released coin starts no delayed collection.
		if(IsRemove){ return; }
		if(IsRelease){ return; }

		// The false argument keeps the delay on scaled game time.
		DOVirtual.DelayedCall(delay, delegate ()
		{
			GetPart(isForce, delegate ()
			{
				RunCatch(GameReference.Instance.UI.MoneyGauge.CatchPosition);
			});
		}, false);
	}

	public void RunCatch(Vector2 endPos)
	{
		transform.parent = GameReference.Instance.OverlayTf;

		// ソータ操作
		Sorting.UpdateLayer(SortingLayerName.UI, MaskInteraction.None);
		Sorting.AddOrder(201);

		// 高さ変更
		float dist = Vector2.Distance(transform.position, endPos);
		// Flight time is distance divided by 480, but never below 0.2s. For example, 240 units
		// takes 0.5s, while 48 units gives 0.1s and is raised to 0.2s. The shadow fade starts at
		// time minus 0.2s so that it ends as the coin arrives.
		float time = Mathf.Max(dist / 480f, 0.2f);
		_partGrp.transform.DOLocalMoveY(0f, time);

		transform.DOMove(endPos, time).SetEase(Ease.InQuad).OnComplete(delegate()
		{
			DataManager.Instance.GoldAmount.Add(Amount, false, true);
			SoundManager.Instance.PlaySound(SoundType.MoneyUpdate);
			Remove();
		});

		// 影消去演出
		_partShadowRdr.DOFade(0f, 0.2f).SetDelay(time - 0.2f);
	}

	protected override void AnimGet(Action onComplete)
	{
		// The base behaviour runs first, and the spin clip replaces the stay clip started in Init.
		base.AnimGet(onComplete);

		// アニメ再生
		Mivera.Utils.Play(_anim, "ResearchCoin_Spin", 1f);
	}
}
