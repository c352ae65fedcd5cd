/*
 * Sound and event hooks for an opening balloon animator: each PlaySound method plays one fixed
 * SoundType through SoundManager, and RunEvent passes an integer tag to the OnEvent handler, doing
 * nothing while none is assigned.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GameOpenningBalloon : ObjectAnimator
{
	public Action<int> OnEvent = null;

	public void PlaySoundResearchDig()
	{
		SoundManager.Instance.PlaySound(SoundType.ResearchDig);
	}

	public void PlaySoundFossilGet()
	{
		SoundManager.Instance.PlaySound(SoundType.FossilGet);
	}

	public void PlaySoundFossilMove()
	{
		SoundManager.Instance.PlaySound(SoundType.FossilMove);
	}

	public void PlaySoundFossilComplete()
	{
		SoundManager.Instance.PlaySound(SoundType.FossilCompleteEff);
	}

	public void PlaySoundCleanDust()
	{
		SoundManager.Instance.PlaySound(SoundType.CleanDust);
	}

	public void PlaySoundOpenningLive()
	{
		SoundManager.Instance.PlaySound(SoundType.OpenningLive);
	}

	public void RunEvent(int tag)
	{
		if (OnEvent != null) { OnEvent(tag); }
	}
}
