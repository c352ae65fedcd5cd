/*
 * Pauses the museum and shows a reward that grows while the dialog stays open, with a pulsing
 * light and a shaking claim button. Every looping tween is tagged with ID_TWEEN, so a single
 * `DOTween.Kill` stops them all. The reward button grants the money for the counted seconds, then
 * hides the dialog, which resumes the museum.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// いないいないばぁリワード報酬Dialog
/// </summary>
public class GamePauseDialog : GameDialog
{
	/// <summary>
	/// Shared tween id. Killing it stops the light, the reward refresh, the button shake and the
	/// seconds counter together.
	/// </summary>
	public static string ID_TWEEN="Pause";

	[Space(10)]
	[SerializeField]
	protected ObjectRenderer _lightRdr;

	[SerializeField]
	protected WorldButton _rewardBtn;
	[SerializeField]
	protected ScoreText _rewardTxt;

	protected float _pauseSec;
	protected float _money;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public override bool Init()
    {
        if(!base.Init()){ return false; }

        return true;
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="isAnim"></param>
    public override void Show(bool isAnim)
    {
		DataManager dtMgr=DataManager.Instance;

        base.Show(isAnim);

		_money=0;
		// The counter starts at 10 seconds instead of 0.
		_pauseSec=10;

		// 報酬
		_rewardTxt.Hide(false);
		_rewardTxt.Alpha=1;

		_rewardBtn.Alpha=1;
		_rewardBtn.BtnControllable=true;

		// 停止
		GameReference.Instance.Game.PauseMuseum();

		_lightRdr.Renderer.Alpha(0);

		var seq=DOTween.Sequence().SetId(ID_TWEEN);
		// The light fades up to 0.8 over 3 s and back down over 3 s, looping forever.
		seq.Append(_lightRdr.Renderer.DOFade(0.8f,3).SetEase(Ease.Linear));
		seq.Append(_lightRdr.Renderer.DOFade(0.0f,3).SetEase(Ease.Linear));
		seq.SetLoops(-1);

		var seq2=DOTween.Sequence().SetId(ID_TWEEN);
		seq2.AppendCallback(()=>
			{
				long sec=0;
				long maxReward=0;
				int  adsCount=0;
				System.Collections.Generic.Dictionary<int,int> itemDic=null;
				GameReference.Instance.Museum.GetCloseReward((long) _pauseSec,out sec,out maxReward,out adsCount,out itemDic);
				// Adds the stored close reward to the computed amount and caps the result at
				// maxReward.
				sec=Math.Min(sec+dtMgr.Game.CloseReward.Value,maxReward);

				if(0<sec){ _rewardTxt.Show(false); }

				// お金が変わる場合アニメーション
				if((int) _money!=(int) sec)
				{
					_rewardTxt.transform.localScale=new Vector3(1.1f,1.1f,1);
					_rewardTxt.transform.DOScale(new Vector3(1,1,1),0.5f).SetId(ID_TWEEN);
				}

				// 表示テキスト
				DOVirtual.Float(_money,sec,0.5f,(val)=>
							{
								_rewardTxt.Text="+"+Utils.GetScoreString(val,1);
							}).SetId(ID_TWEEN);

				// Remembered so the next refresh counts up from this value.
				_money=sec;
			});
		// 「もらう」ボタン、揺れアニメーション
		seq2.Append(_rewardBtn.transform.DOShakeScale(1,0.15f,4,0,true));
		// Each loop runs the refresh, a 1 s shake and a 2 s wait, so the reward updates about
		// every 3 s.
		seq2.AppendInterval(2.0f);	// 次の処理まであけます
		seq2.SetLoops(-1);

		// Adds 0.1 to the counter every 0.1 s, which tracks elapsed time while the loop runs.
		DOVirtual.DelayedCall(0.1f,()=>{ _pauseSec+=0.1f;},false).SetLoops(-1).SetId(ID_TWEEN);


		GameReference.Instance.UI.HideRewardPerson(true);
		GameReference.Instance.UI.HideRewardClose(true);
    }

    /// <summary>
    /// 非表示
    /// </summary>
    /// <param name="isAnim"></param>
    public override void Hide(bool isAnim)
    {
		// Guarded so a repeated Hide does not clear the pause time or resume the museum twice.
		if(!Visible){ return; }

		DataManager dtMgr=DataManager.Instance;

		DOTween.Kill(ID_TWEEN);

		// カウント時間を初期化
		dtMgr.Game.ClearPauseTime();

		// 再開
		GameReference.Instance.Game.ResumeMuseum();

        base.Hide(isAnim);

		_lightRdr.Renderer.DOFade(0,0.1f);

		DOVirtual.Float(1,0,0.1f,(val)=>
				{
					_rewardTxt.Alpha=val;
					_rewardBtn.Alpha=val;
				});
    }

	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateReward()
	{
		// Works only while the dialog is open. It stops the counter before granting so the seconds
		// are not counted again.
		if(!Visible){ return; }

		DOTween.Kill(ID_TWEEN);

		// カウント時間分の合計お金を付与
		GameReference.Instance.Museum.UpdateCloseReward((long) _pauseSec);

		// カウント時間を初期化
		_pauseSec=0;
	}

    /// <summary>
    /// もらうボタン
    /// </summary>
    public void OnReward()
    {
		// Grants the reward before `Hide`, because `UpdateReward` returns early once the dialog is
		// no longer visible.
		UpdateReward();

		GameReference.Instance.UI.OnTapRewardClose(_rewardBtn);

        Hide(true);
    }
}
