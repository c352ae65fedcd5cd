using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using System;
using I2.Loc;

/// <summary>
/// ゲーム情報
/// </summary>
public class GameData : Data, ISave, ISecurityData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameData()
	{
		InitData("game", "YOUR_SAVE_ENCRYPTION_KEY", 0);
		IsPrefixId = false;

		SecurityId = IntValue.CreateData(0, SecurityControlData.KEY_SECURITY_ID, ref _dtCtl);
		IsPlay = BoolValue.CreateData(false, "IsPlay", ref _dtCtl);
		IsRated = BoolValue.CreateData(false, "IsRated", ref _dtCtl);
		IsHowto = BoolValue.CreateData(false, "IsHowto", ref _dtCtl);
		IsUpgrade = BoolValue.CreateData(false, "IsUpgrade", ref _dtCtl);
		IsOffline = BoolValue.CreateData(false, "IsOffline", ref _dtCtl);
		IsPerformance = BoolValue.CreateData(true, "IsPerformance", ref _dtCtl);
		IsNpa = BoolValue.CreateData(false, "IsNpa", ref _dtCtl);
		SoundVol = IntValue.CreateData(100, "SoundVol", ref _dtCtl);
		SoundVol.Clamp(0, 100);
		SEVol = IntValue.CreateData(100, "SEVol", ref _dtCtl);
		SEVol.Clamp(0, 100);
		LangCode = StringValue.CreateData(LocalizationManager.CurrentLanguageCode, "LangCode", ref _dtCtl);
		LoginDate = DatetimeValue.CreateData(DateTime.MinValue, "LoginDate", ref _dtCtl);
		LoginCnt = IntValue.CreateData(0, "LoginCnt", ref _dtCtl);
		RouletteDate = DatetimeValue.CreateData(DateTime.MinValue, "RouletteDate", ref _dtCtl);
		BackupDate = DatetimeValue.CreateData(DateTime.MinValue, "BackupDate", ref _dtCtl);
		CloudDate = DatetimeValue.CreateData(DateTime.MinValue, "CloudDate", ref _dtCtl);
		PolicyId = IntValue.CreateData(0, "PolicyId", ref _dtCtl);
		ScenarioId = IntValue.CreateData(0, "ScenarioId", ref _dtCtl);
		TutorialId = IntValue.CreateData(0, "TutorialId", ref _dtCtl);
		IsReserveEnding = BoolValue.CreateData(false, "IsReserveEnding", ref _dtCtl);
		ItemInfoType = EnumValue<InformationType>.CreateData(InformationType.NEW, "ItemInfoType", ref _dtCtl);
		IsVer1_1_0 = BoolValue.CreateData(false, "IsVer1_1_0", ref _dtCtl);
		IsVer1_2_0 = BoolValue.CreateData(false, "IsVer1_2_0", ref _dtCtl);
		CloseReward = LongValue.CreateData(0, "CloseReward", ref _dtCtl);

		_pauseTime = DateTime.MinValue;

		Cpm = CpmControl.Create();
	}

	/// <summary>
	/// EEAを表すフラグ
	/// </summary>
	public bool IsEEA;

	#region ### 値部分

	/// <summary>
	/// 不正検知回数
	/// </summary>
	public IntValue SecurityId { get; protected set; }

	/// <summary>
	/// プレイフラグ
	/// </summary>
	public BoolValue IsPlay { get; protected set; }

	/// <summary>
	/// Rateフラグ
	/// </summary>
	public BoolValue IsRated { get; protected set; }

	/// <summary>
	/// 初回マニュアルフラグ
	/// </summary>
	public BoolValue IsHowto { get; protected set; }

	/// <summary>
	/// アップグレードトリガーフラグ
	/// </summary>
	public BoolValue IsUpgrade { get; protected set; }

	/// <summary>
	/// オフラインフラグ
	/// </summary>
	public BoolValue IsOffline { get; protected set; }

	/// <summary>
	/// パフォーマンスフラグ
	/// </summary>
	public BoolValue IsPerformance { get; protected set; }

	/// <summary>
	/// 広告パフォーマンス制限
	/// </summary>
	public BoolValue IsNpa { get; protected set; }

	/// <summary>
	/// 音量：BGM
	/// </summary>
	public IntValue SoundVol { get; protected set; }

	/// <summary>
	/// 音が鳴るか
	/// </summary>
	public bool IsSound
	{
		get { return 0 < SoundVol.Value; }
	}

	/// <summary>
	/// 音量：SE
	/// </summary>
	public IntValue SEVol { get; protected set; }

	/// <summary>
	/// SEが鳴るか
	/// </summary>
	public bool IsSE
	{
		get { return 0 < SEVol.Value; }
	}

	/// <summary>
	/// 言語コード
	/// </summary>
	public StringValue LangCode { get; protected set; }

	/// <summary>
	/// CPMコントロール
	/// </summary>
	public CpmControl Cpm { get; protected set; }

	/// <summary>
	/// 終了報酬
	/// </summary>
	public LongValue CloseReward { get; protected set; }

	public bool IsCloseReward { get { return 100 <= CloseReward.Value; } }

	/// <summary>
	/// ログイン時間（日付変更の判定に利用する必要あり）
	/// </summary>
	public DatetimeValue LoginDate { get; protected set; }

	/// <summary>
	/// ログイン回数（連続ログインでない場合はリセット、5回を超えるとロールオーバー）
	/// </summary>
	public IntValue LoginCnt { get; protected set; }

	/// <summary>
	/// ルーレット時間
	/// </summary>
	public DatetimeValue RouletteDate { get; protected set; }

	/// <summary>
	/// バックアップ時間
	/// </summary>
	public DatetimeValue BackupDate { get; protected set; }

	/// <summary>
	/// クラウドセーブ時間
	/// </summary>
	public DatetimeValue CloudDate { get; protected set; }

	/// <summary>
	/// EEA利用規約ID
	/// </summary>
	public IntValue PolicyId { get; protected set; }

	/// <summary>
	/// シナリオID
	/// </summary>
	public IntValue ScenarioId { get; protected set; }

	/// <summary>
	/// チュートリアルID
	/// </summary>
	public IntValue TutorialId { get; protected set; }

	/// <summary>
	/// 次回ログイン時にエンディングを見せるか
	/// </summary>
	public BoolValue IsReserveEnding { get; protected set; }

	/// <summary>
	/// インフォメーションタイプ（アイテム部分）
	/// </summary>
	public EnumValue<InformationType> ItemInfoType { get; protected set; }

	/// <summary>
	/// 1.1.0に対応済みか
	/// </summary>
	public BoolValue IsVer1_1_0 { get; protected set; }

	/// <summary>
	/// 1.2.0に対応済みか
	/// </summary>
	public BoolValue IsVer1_2_0 { get; protected set; }

	/// <summary>
	/// 終了報酬のクリア
	/// </summary>
	public void ClearCloseReward()
	{
		CloseReward.Value = 0;
	}

	/// <summary>
	/// 終了報酬の加算
	/// </summary>
	public void AddCloseReward(long reward, long limit)
	{
		if (0 < limit)
			CloseReward.Value = Math.Min(CloseReward.Value + reward, limit);
		else
			CloseReward.Value += reward;
	}
	#endregion ### 値部分

	#region ### 一時処理

	/// <summary>
	/// 一時停止時間
	/// </summary>
	protected DateTime _pauseTime = DateTime.MinValue;

	/// <summary>
	/// 一時停止時間
	/// </summary>
	public void ClearPauseTime()
	{
		_pauseTime = DateTime.UtcNow;
	}

	/// <summary>
	/// 一時停止時間
	/// </summary>
	public bool IsPauseTime()
	{
		DateTime tm = DateTime.UtcNow;
		TimeSpan sp = tm.Subtract(_pauseTime);
		if (10 * 60 <= sp.TotalSeconds)
			return true;
		return false;
	}

	#endregion ### 一時処理

	#region ### ログイン時間系のコントロール

	/// <summary>
	/// ログインの更新
	/// </summary>
	public void UpdateLoginDate(DateTime date)
	{
		LoginDate.Value = date;
		Debug.LogFormat("ログイン時間が更新されました。 {0}", date);
	}

	/// <summary>
	/// 初回ログインか
	/// </summary>
	public bool IsFirstLogin()
	{
		DateTime prevDt = LoginDate.Value;
		return prevDt.CompareTo(default(DateTime)) <= 0;
	}

	/// <summary>
	/// ログイン日数
	/// </summary>
	public bool IsDailyLogin()
	{
		DateTime nowDt = DateTime.UtcNow;
		int prevYear = LoginDate.Value.Year;
		int prevMonth = LoginDate.Value.Month;
		int prevDay = LoginDate.Value.Day;
		int nowYear = nowDt.Year;
		int nowMonth = nowDt.Month;
		int nowDay = nowDt.Day;
		Debug.LogFormat("ログインチェック： {0:0000}{1:00}{2:00} -> {3:0000}{4:00}{5:00}",
			prevYear, prevMonth, prevDay, nowYear, nowMonth, nowDay);
		if (prevYear < nowYear)
			return true;
		if (prevMonth < nowMonth)
			return true;
		if (prevDay < nowDay)
			return true;
		return false;
	}

	/// <summary>
	/// ログイン間隔の更新
	/// </summary>
	public int UpdateLoginCnt()
	{
		DateTime prevDt = new DateTime(LoginDate.Value.Year, LoginDate.Value.Month, LoginDate.Value.Day);
		DateTime nowDt = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
		TimeSpan sp = nowDt.Subtract(prevDt);
		Debug.LogFormat("差: {0}", sp.TotalDays);
		if (sp.TotalDays < 2)
		{
			LoginCnt.Value++;
			if (5 < LoginCnt.Value)
				LoginCnt.Value = 1;
		}
		else
			LoginCnt.Value = 1;
		return LoginCnt.Value;
	}

	/// <summary>
	/// ルーレットの更新
	/// </summary>
	public void UpdateRouletteDate(DateTime date)
	{
		RouletteDate.Value = date;
		Debug.LogFormat("ルーレット時間が更新されました。 {0}", date);
	}

	/// <summary>
	/// ルーレットか
	/// </summary>
	public bool IsRoulette()
	{
		DateTime dtMin = RouletteDate.Value.AddHours(16);
		DateTime dtMax = DataManager.Instance.Network.UtcDateNow;

		if (dtMin.Ticks <= dtMax.Ticks)
			return true;
		return false;
	}

	/// <summary>
	/// ルーレットが可能になるまでの秒数
	/// </summary>
	public int GetRouletteSecLeft()
	{
		DateTime prevDt = RouletteDate.Value;
		DateTime nowDt = DataManager.Instance.Network.UtcDateNow;
		TimeSpan sp = nowDt.Subtract(prevDt);
		int res = Mathf.Max(60 * 60 - Mathf.FloorToInt((float)sp.TotalSeconds), 0);
		return res;
	}
	#endregion ### ログイン時間系のコントロール

	/// <summary>
	/// 情報のロード
	/// </summary>
	public void Load()
	{
		if (DataManager.Instance.IsPrefsSave)
			_dtCtl.Load(GetFileName(true), true);
		else
		{
			if (ES2.Exists(GetFileName(false)))
			{
				using (var reader = ES2Reader.Create(GetFileSetting()))
				{
					_dtCtl.Load(reader, true);
					if (DataManager.IsDebug)
						Debug.Log("GameData: データを読み込みました。");
				}
			}
		}

		LocalizationManager.CurrentLanguageCode = LangCode.Value;

#if __MUSEUM_VER_A_EN__
		LocalizationManager.CurrentLanguageCode = "zh-CN";
#endif
		ClearPauseTime();
	}

	/// <summary>
	/// 情報のセーブ
	/// </summary>
	public void Save()
	{
		_dtCtl.Save(GetFileName(true), true);
		if (DataManager.IsDebug)
			Debug.Log("GameData: データを保存しました。");
	}
}
