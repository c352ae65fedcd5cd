/*
 * Persisted usage timer. _sec holds the seconds counted up to _lastTime, and Sec adds the time
 * elapsed since then, so the count also grows while the game is closed. SecLeft is measured
 * against SecLeftLimit, which is not registered for saving. UpdateSchedule arms a DOTween delayed
 * call that marks the timer ended and raises OnUpdate once the limit passes. Save folds elapsed
 * time into _sec and moves _lastTime to now; Load restores the saved values and re-arms the
 * schedule.
 */
using UnityEngine;
using System.IO;
using System;
using DG.Tweening;

public class TimeData : Data, ISave, ISecurityData {
    protected LongValue _sec;           // 使用秒数
    protected long _secLeftLimit;         // 有効制限秒数
    protected DatetimeValue _lastTime;       // 最終時間
    protected BoolValue _isEnd;
    public int Count;

    public BoolValue Enable;

    protected Tween _tw;

    //--------------------------------------------------
    // 初期化系
    //--------------------------------------------------

    protected TimeData( int id )
    {
      this.InitData( "time", "CRYPT_KEY_PLACEHOLDER", id );
      this.SecurityId = IntValue.CreateData( 0, SecurityControlData.KEY_SECURITY_ID, ref this._dtCtl );
      this._sec = LongValue.CreateData( 0L, "Sec", ref this._dtCtl );
      this._lastTime = DatetimeValue.CreateData( DateTime.UtcNow, "LastTime", ref this._dtCtl );
      this.Enable = BoolValue.CreateData( true, "Enable", ref this._dtCtl );
      this._isEnd = BoolValue.CreateData( false, "IsEnd", ref this._dtCtl );
    }

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public IntValue SecurityId { get; protected set; }
    public long SecLeftLimit
    {
      get { return this._secLeftLimit; }
      set {
        this._secLeftLimit = value;
        // Raising the limit above the time already used reopens an ended timer and re-arms the end
        // call; a limit at or below the time used leaves the end state alone.
        if ( 0 < SecLeft() ) {
          _isEnd.Value = false;
          UpdateSchedule();
        }
      }
    }

    public static TimeData Create( int id, long secLeft = 0L )
    {
      var dt = new TimeData( id );
      // A zero or negative secLeft leaves the limit at 0, so the timer starts with nothing left.
      if ( 0 < secLeft ) {
        dt.SecLeftLimit = secLeft;
      }
      return dt;
    }

    ~TimeData()
    {
      _tw.Clear( false );
      _tw = null;
    }

    /// <summary>使用秒数を取得</summary>
    public long Sec()
    {
      var now = DateTime.UtcNow;
      var span = now.Subtract( this._lastTime.Value );
      var spanSec = Utils.GetNsecToSec( span.Ticks );
      return this._sec.Value + spanSec;
    }

    /// <summary>使用秒数を取得(Nonupdate)</summary>
    public long SecRaw()
    {
      return this._sec.Value;
    }

    public long SecLeft()
    {
      var sec = this.SecLeftLimit - Sec();
      if ( 0 < sec ) {
        return sec;
      }
      else {
        return 0L;
      }
    }

    /// <summary>クリア</summary>
    public void Clear()
    {
      _sec.Value = 0L;
      this.UpdateLastTime();

      this._isEnd.Value = false;
      this.OnUpdate( this );

      UpdateSchedule();
    }

    public bool HasSecLeft()
    {
      return 0 < this.SecLeft();
    }

    public void UpdateLastTime()
    {
      this._lastTime.Value = DateTime.UtcNow;
    }

    //--------------------------------------------------
    // Other
    //--------------------------------------------------

    protected void UpdateSchedule()
    {
      _tw.Clear( false );
      _tw = null;

      // An ended timer stays ended until Clear or a larger limit resets the flag.
      if ( this._isEnd.Value ) {
        return;
      }

      var secLeft = SecLeft();
      if ( secLeft <= 0L ) {
        // This path sets the flag without calling OnUpdate.
        this._isEnd.Value = true;
        return;
      }

      // The extra second makes the call fire after the limit has passed: with a 60-second limit
      // and nothing used, it runs at 61 seconds. DelayedCall ignores time scale by default, so
      // pausing through timeScale does not hold it back.
      _tw = DOVirtual.DelayedCall( secLeft + 1, () => {
        if ( this._isEnd.Value == false ) {
          this._isEnd.Value = true;
          this.OnUpdate( this );
        }
      } );
    }

    //--------------------------------------------------
    // ロード＆セーブ
    //--------------------------------------------------

    public void Load()
    {
      if ( DataManager.Instance.IsPrefsSave ) {
        this._dtCtl.Load( this.GetFileName( true ), true );
        UpdateSchedule();
      }
      else {
        if ( ES2.Exists( GetFileName( false ) ) ) {
          using ( var reader = ES2Reader.Create( GetFileSetting() ) ) {
            this._dtCtl.Load( reader, true );
            UpdateSchedule();
            if ( DataManager.IsDebug ) {
              Debug.Log( "TimeData: データを読み込みました。" );
            }
          }
        }
      }
    }

    public void Save()
    {
      // Elapsed time must be folded into _sec before _lastTime moves; otherwise it would be lost.
      this._sec.Value = this.Sec();

      this.UpdateLastTime();

      this._dtCtl.Save( this.GetFileName( true ), true );
    }

    public static string GetMinSecString( long sec )
    {
      // Minutes are not capped at 59: 125 gives "02:05" and 3725 gives "62:05".
      var s = Mathf.CeilToInt( sec % 60 );
      var m = Mathf.FloorToInt( sec / 60 );
      var str = string.Format( "{0:00}:{1:00}", m, s );
      return str;
    }

    public static string GetHoursString( long sec )
    {
      var s = Mathf.FloorToInt( sec % 60 );
      var m = Mathf.FloorToInt( ( sec % 3600 ) / 60 );
      // 3725 seconds gives "1:02:05".
      var h = Mathf.FloorToInt( sec / 3600 );
      var str = string.Format( "{0:0}:{1:00}:{2:00}", h, m, s );
      return str;
    }
  }
