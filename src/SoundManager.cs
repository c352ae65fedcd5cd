using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// BGM and sound effects: the BGM playing, the volumes and the BGM pause. The engine's audio
/// output is not here, so nothing is heard and this state is what a player would hear.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>Fade time of PauseBgm/ResumeBgm with isFade.</summary>
    public const float FADE_SEC = 0.5f;

    protected Tween _fadeTw;
    protected Tween _pauseTw;
    protected List<SoundType> _loopList = new List<SoundType>();

    protected SoundManager()
    {
        BgmVolume = 1f;
        SEVolume = 1f;
        BgmFadeRate = 1f;
        BgmPauseRate = 1f;
    }

    /// <summary>True while a BGM is set to play (also while paused).</summary>
    public bool IsBgmPlaying { get; protected set; }
    /// <summary>The BGM playing (meaningful while IsBgmPlaying).</summary>
    public BgmType CurrentBgm { get; protected set; }
    public bool IsBgmPaused { get; protected set; }
    /// <summary>BGM volume rate 0..1 (settings).</summary>
    public float BgmVolume { get; protected set; }
    /// <summary>Sound effect volume rate 0..1 (settings).</summary>
    public float SEVolume { get; protected set; }
    /// <summary>Rate of a running FadeoutBgm, 1 when none.</summary>
    public float BgmFadeRate { get; protected set; }
    /// <summary>Rate of the pause fade: 0 paused, 1 playing.</summary>
    public float BgmPauseRate { get; protected set; }
    /// <summary>The looping sound effects playing.</summary>
    public List<SoundType> LoopSoundList { get { return _loopList; } }

    /// <summary>
    /// Takes the saved volumes; nothing plays after it. The clip lists are not kept, as there is no
    /// audio output to play them on.
    /// </summary>
    public void Init(List<BgmEntity> bgmList, List<SoundEntity> seList)
    {
        StopBgm();
        _loopList.Clear();

        GameData game = DataManager.Instance.Game;
        BgmVolume = game.SoundVol.Value / 100.0f;
        SEVolume = game.SEVol.Value / 100.0f;
    }

    /// <summary>
    /// Plays a sound effect; a loop plays until StopSound.
    /// </summary>
    public void PlaySound(SoundType type, bool isLoop = false)
    {
        if (isLoop && !_loopList.Contains(type)) { _loopList.Add(type); }
    }

    /// <summary>
    /// Stops a looping sound effect.
    /// </summary>
    public void StopSound(SoundType type)
    {
        _loopList.Remove(type);
    }

    /// <summary>
    /// Plays a BGM from its start, replacing the current one; a new BGM is not paused.
    /// </summary>
    public void PlayBgm(BgmType type)
    {
        StopBgm();
        CurrentBgm = type;
        IsBgmPlaying = true;
    }

    /// <summary>
    /// Stops the BGM.
    /// </summary>
    public void StopBgm()
    {
        DOTweenEx.Clear(_fadeTw);
        DOTweenEx.Clear(_pauseTw);
        _fadeTw = null;
        _pauseTw = null;
        IsBgmPlaying = false;
        IsBgmPaused = false;
        BgmFadeRate = 1f;
        BgmPauseRate = 1f;
    }

    /// <summary>
    /// Fades the BGM out over duration seconds, stops it, then onComplete.
    /// </summary>
    public void FadeoutBgm(float duration, Action onComplete)
    {
        DOTweenEx.Clear(_fadeTw);
        _fadeTw = DOVirtual.Float(BgmFadeRate, 0f, duration, (rate) => { BgmFadeRate = rate; })
            .OnComplete(() =>
            {
                _fadeTw = null;
                StopBgm();
                if (onComplete != null) { onComplete(); }
            });
    }

    /// <summary>
    /// Pauses the BGM, fading it out when isFade.
    /// </summary>
    public void PauseBgm(bool isFade)
    {
        IsBgmPaused = true;
        FadePause(0f, isFade);
    }

    /// <summary>
    /// Resumes the paused BGM, fading it in when isFade.
    /// </summary>
    public void ResumeBgm(bool isFade)
    {
        IsBgmPaused = false;
        FadePause(1f, isFade);
    }

    /// <summary>
    /// Sets the BGM volume rate (0..1).
    /// </summary>
    public void SetBgmVolume(float rate)
    {
        BgmVolume = Mathf.Clamp01(rate);
    }

    /// <summary>
    /// Sets the sound effect volume rate (0..1).
    /// </summary>
    public void SetSEVolume(float rate)
    {
        SEVolume = Mathf.Clamp01(rate);
    }

    protected void FadePause(float rate, bool isFade)
    {
        DOTweenEx.Clear(_pauseTw);
        _pauseTw = null;
        if (isFade)
        {
            _pauseTw = DOVirtual.Float(BgmPauseRate, rate, FADE_SEC, (r) => { BgmPauseRate = r; });
        }
        else
        {
            BgmPauseRate = rate;
        }
    }
}
