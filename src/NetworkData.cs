/*
 * Stores network-related timestamps: the last UTC time accepted from outside and the UTC time the
 * app was last closed. It also holds a status and a security id that SecurityControlData compares.
 * Both timestamps only move forward through their update methods, and Save stamps the close time
 * before writing.
 */
using System;
using UnityEngine;

public class NetworkData : Data, ISave, ISecurityData
{
    public NetworkStatus Status;

    /// <summary>
    /// 日時の改変
    /// </summary>
    public bool IsCheatDate;

    public NetworkData()
    {
        InitData("network", DataManager.PASS_KEY);
        IsPrefixId = false;

        SecurityId = IntValue.CreateData(0, SecurityControlData.KEY_SECURITY_ID, ref _dtCtl);

        // UTC日時
        UtcDate = DatetimeValue.CreateData(DateTime.MinValue, "UtcDate", ref _dtCtl);

        // UTC終了日時
        CloseUtcDate = DatetimeValue.CreateData(DateTime.MinValue, "CloseUtcDate", ref _dtCtl);
    }

    public IntValue SecurityId { get; protected set; }
    public DatetimeValue UtcDate { get; protected set; }
    /// <summary>
    /// True once UtcDate has been set to anything later than DateTime.MinValue, its initial value.
    /// </summary>
    public bool IsUtcDate { get { return 0 < UtcDate.Value.CompareTo(DateTime.MinValue); } }
    public DateTime UtcDateNow
    {
        get
        {
            // 経過ミリ秒を作成
            DateTime now = DateTime.UtcNow;
            // Estimates the current time as the stored UTC time plus the elapsed local time. The
            // elapsed part is held between 0 and NetworkManager.INTERVAL_DATE seconds, so a clock
            // set backwards yields the stored time unchanged.
            TimeSpan span = now - UtcDate.Value;
            long sec = Utils.GetNsecToSec(span.Ticks);
            if (sec < 0) sec = 0;
            else if (NetworkManager.INTERVAL_DATE < sec) sec = NetworkManager.INTERVAL_DATE;

            DateTime result = new DateTime(UtcDate.Value.Ticks);
            result = result.AddSeconds(sec);
            return result;
        }
    }
    public DatetimeValue CloseUtcDate { get; protected set; }

    /// <summary>
    /// ステータスをセット
    /// </summary>
    public void SetStatus(int status)
    {
        // 0 maps to INIT, 9 to DELETE, and any other code, including negatives, to ACTIVE.
        switch (status)
        {
            case 0: Status = NetworkStatus.INIT; break;
            case 9: Status = NetworkStatus.DELETE; break;
            default: Status = NetworkStatus.ACTIVE; break;
        }
    }

    /// <summary>
    /// UTCタイムを更新
    /// </summary>
    public bool UpdateUtcDate(DateTime date)
    {
        // Only a later date is accepted, so an older value cannot move the time back; the return
        // value tells whether it changed.
        if(UtcDate.Value < date)
        {
            UtcDate.Value = date;
            return true;
        }
        return false;
    }

    /// <summary>
    /// アプリを閉じた時のUTC更新
    /// </summary>
    public bool UpdateCloseUtcDate()
    {
        DateTime utcNow = DateTime.UtcNow;
        if (CloseUtcDate.Value < utcNow)
        {
            CloseUtcDate.Value = utcNow;
            return true;
        }
        return false;
    }

    /// <summary>
    /// データ読む込み
    /// </summary>
    public void Load()
    {
        // In the ES2 branch nothing is read when the file is absent, so the defaults from the
        // constructor remain.
        if (DataManager.Instance.IsPrefsSave)
        {
            // StringでPrefsで読み込み
            _dtCtl.Load(GetFileName(true));
        }
        else
        {
            // 既存データがあれば読み込む
            if (ES2.Exists(GetFileName(false)))
            {
                using (ES2Reader reader = ES2Reader.Create(GetFileSetting()))
                {
                    _dtCtl.Load(reader);
                    if (DataManager.IsDebug) Debug.Log("NetworkData: データを読み込みました。");
                }
            }
        }
    }

    /// <summary>
    /// データ保存
    /// </summary>
    public void Save()
    {
        UpdateCloseUtcDate();
        _dtCtl.Save(GetFileName(true));

        if (DataManager.IsDebug) Debug.Log("GameData: データを保存しました。");
    }
}
