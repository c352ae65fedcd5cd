using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// BGM and sound effects: what plays, the volumes and the BGM pause. The clips come from
/// GameResourceSound's lists; the engine's audio output is not here, so nothing is heard and this
/// state is what a player would hear.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>Fade time of PauseBgm/ResumeBgm with isFade.</summary>
    public const float FADE_SEC = 0.5f;
    /// <summary>Number of last played sounds kept.</summary>
    public const int LAST_SOUND_MAX = 16;

    protected Dictionary<BgmType, BgmEntity> _bgmDic = new Dictionary<BgmType, BgmEntity>();
    protected Dictionary<SoundType, SoundEntity> _soundDic = new Dictionary<SoundType, SoundEntity>();
    protected List<SoundType> _loopList = new List<SoundType>();
    protected List<SoundType> _lastSoundList = new List<SoundType>();
    protected Tween _fadeTw;
    protected Tween _pauseTw;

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
    /// <summary>The current BGM's entry (null when the list has none for it).</summary>
    public BgmEntity CurrentBgmEt
    {
        get
        {
            BgmEntity et = null;
            if (IsBgmPlaying) { _bgmDic.TryGetValue(CurrentBgm, out et); }
            return et;
        }
    }
    public bool IsBgmPaused { get; protected set; }
    /// <summary>BGM volume rate 0..1 (settings).</summary>
    public float BgmVolume { get; protected set; }
    /// <summary>Sound effect volume rate 0..1 (settings).</summary>
    public float SEVolume { get; protected set; }
    /// <summary>Rate of a running FadeoutBgm, 1 when none.</summary>
    public float BgmFadeRate { get; protected set; }
    /// <summary>Rate of the pause fade: 0 paused, 1 playing.</summary>
    public float BgmPauseRate { get; protected set; }
    /// <summary>Volume the BGM is heard at.</summary>
    public float BgmOutputVolume { get { return IsBgmPlaying ? BgmVolume * BgmFadeRate * BgmPauseRate : 0f; } }
    /// <summary>Looping sounds playing.</summary>
    public List<SoundType> LoopSoundList { get { return _loopList; } }
    /// <summary>Last played sounds, oldest first.</summary>
    public List<SoundType> LastSoundList { get { return _lastSoundList; } }

    /// <summary>
    /// Takes the clip lists and the saved volumes; nothing plays after it.
    /// </summary>
    public void Init(List<BgmEntity> bgmList, List<SoundEntity> seList)
    {
        _bgmDic.Clear();
        if (bgmList != null)
        {
            foreach (BgmEntity et in bgmList) { if (et != null) { _bgmDic[et.Type] = et; } }
        }
        _soundDic.Clear();
        if (seList != null)
        {
            foreach (SoundEntity et in seList) { if (et != null) { _soundDic[et.Type] = et; } }
        }

        DOTweenEx.Clear(_fadeTw);
        DOTweenEx.Clear(_pauseTw);
        _fadeTw = null;
        _pauseTw = null;
        IsBgmPlaying = false;
        IsBgmPaused = false;
        BgmFadeRate = 1f;
        BgmPauseRate = 1f;
        _loopList.Clear();
        _lastSoundList.Clear();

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

        _lastSoundList.Add(type);
        if (LAST_SOUND_MAX < _lastSoundList.Count) { _lastSoundList.RemoveAt(0); }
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
        DOTweenEx.Clear(_fadeTw);
        DOTweenEx.Clear(_pauseTw);
        _fadeTw = null;
        _pauseTw = null;
        CurrentBgm = type;
        IsBgmPlaying = true;
        IsBgmPaused = false;
        BgmFadeRate = 1f;
        BgmPauseRate = 1f;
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
